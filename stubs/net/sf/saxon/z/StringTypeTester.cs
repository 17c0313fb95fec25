// Stand-in for the base engine's StringTypeTester: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class StringTypeTester : java.lang.Object
	{
		public StringTypeTester()
		{
		}

		public StringTypeTester(object multiIndex0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1)
		{
		}
	}
}
