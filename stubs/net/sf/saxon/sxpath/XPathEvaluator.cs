// Stand-in for the base engine's XPathEvaluator: the members that the files call or override.
namespace net.sf.saxon.sxpath
{
	public class XPathEvaluator : java.lang.Object
	{
		public XPathEvaluator()
		{
		}

		public XPathEvaluator(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		private net.sf.saxon.Configuration configuration;

		public virtual net.sf.saxon.sxpath.XPathExpression createExpression(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathEvaluator.createExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.sxpath.IndependentContext getStaticContext()
		{
			// Null until setStaticContext; Saxon's constructors create an IndependentContext
			// instead.
			return staticContext as net.sf.saxon.sxpath.IndependentContext;
		}

		protected internal virtual net.sf.saxon.expr.Expression postProcess(net.sf.saxon.expr.Expression exp, net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo cit)
		{
			throw new net.sf.saxon.trans.XPathException("XPathEvaluator.postProcess is not available in the engine stand-in");
		}

		private object staticContext;

		public virtual void setStaticContext(object arg0)
		{
			this.staticContext = arg0;
		}
	}
}
