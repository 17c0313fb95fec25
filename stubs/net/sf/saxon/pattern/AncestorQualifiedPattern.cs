// Stand-in for the base engine's AncestorQualifiedPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AncestorQualifiedPattern : net.sf.saxon.pattern.Pattern
	{
		public AncestorQualifiedPattern()
		{
		}

		public AncestorQualifiedPattern(object arg0, net.sf.saxon.pattern.Pattern pattern1, int arg2)
		{
		}

		public virtual net.sf.saxon.pattern.Pattern getBasePattern()
		{
			throw new net.sf.saxon.trans.XPathException("AncestorQualifiedPattern.getBasePattern is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.Pattern getUpperPattern()
		{
			throw new net.sf.saxon.trans.XPathException("AncestorQualifiedPattern.getUpperPattern is not available in the engine stand-in");
		}

		public virtual byte getUpwardsAxis()
		{
			throw new net.sf.saxon.trans.XPathException("AncestorQualifiedPattern.getUpwardsAxis is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext;

		public virtual void setRetainedStaticContext(net.sf.saxon.expr.parser.RetainedStaticContext retainedStaticContext0)
		{
			this.retainedStaticContext = retainedStaticContext0;
		}

		public net.sf.saxon.pattern.Pattern BasePattern;

		public object UpperPattern;
	}
}
