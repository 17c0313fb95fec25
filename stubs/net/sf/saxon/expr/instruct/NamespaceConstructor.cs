// Stand-in for the base engine's NamespaceConstructor: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class NamespaceConstructor : net.sf.saxon.expr.Expression
	{
		public NamespaceConstructor()
		{
		}

		public NamespaceConstructor(object arg0)
		{
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstructor.getLocation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNameExp()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstructor.getNameExp is not available in the engine stand-in");
		}

		public virtual bool isXSLT()
		{
			throw new net.sf.saxon.trans.XPathException("NamespaceConstructor.isXSLT is not available in the engine stand-in");
		}
	}
}
