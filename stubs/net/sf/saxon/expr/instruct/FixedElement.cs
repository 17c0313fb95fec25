// Stand-in for the base engine's FixedElement: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class FixedElement : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.om.NamespaceBinding[] getActiveNamespaces()
		{
			throw new net.sf.saxon.trans.XPathException("FixedElement.getActiveNamespaces is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeName getElementName()
		{
			throw new net.sf.saxon.trans.XPathException("FixedElement.getElementName is not available in the engine stand-in");
		}
	}
}
