// Stand-in for the base engine's ComponentTest: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class ComponentTest : java.lang.Object
	{
		public ComponentTest()
		{
		}

		public ComponentTest(int arg0, net.sf.saxon.pattern.NameTest nameTest1, int arg2)
		{
			this.componentKind = arg0;
			this.nameTest = nameTest1;
			this.arity = arg2;
		}

		private int componentKind;

		private net.sf.saxon.pattern.NameTest nameTest;

		private int arity;

		public virtual bool isPartialWildcard()
		{
			throw new net.sf.saxon.trans.XPathException("ComponentTest.isPartialWildcard is not available in the engine stand-in");
		}

		public virtual bool matches(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ComponentTest.matches is not available in the engine stand-in");
		}
	}
}
