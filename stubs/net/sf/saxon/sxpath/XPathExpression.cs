// Stand-in for the base engine's XPathExpression: the members that the files call or override.
namespace net.sf.saxon.sxpath
{
	public class XPathExpression : java.lang.Object
	{
		public virtual net.sf.saxon.sxpath.XPathDynamicContext createDynamicContext(net.sf.saxon.Controller controller0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("XPathExpression.createDynamicContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.sxpath.XPathDynamicContext createDynamicContext()
		{
			throw new net.sf.saxon.trans.XPathException("XPathExpression.createDynamicContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.sxpath.XPathDynamicContext createDynamicContext(net.sf.saxon.om.Item nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathExpression.createDynamicContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item evaluateSingle(net.sf.saxon.sxpath.XPathDynamicContext xPathDynamicContext0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathExpression.evaluateSingle is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getInternalExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XPathExpression.getInternalExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.sxpath.XPathDynamicContext xPathDynamicContext0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathExpression.iterate is not available in the engine stand-in");
		}
	}
}
