// Stand-in for the base engine's NamespaceConstructor: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class NamespaceConstructor : net.sf.saxon.expr.Expression
	{
		public NamespaceConstructor()
		{
		}

		private net.sf.saxon.expr.Expression nameExp;

		public NamespaceConstructor(object arg0)
		{
			this.nameExp = arg0 as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.expr.Expression getNameExp()
		{
			return nameExp;
		}

		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstructor.isXSLT is not available in the engine stand-in");
		}
	}
}
