// Stand-in for the base engine's PatternThatSetsCurrent: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternThatSetsCurrent : net.sf.saxon.pattern.Pattern
	{
		private net.sf.saxon.pattern.Pattern wrappedPattern;

		public PatternThatSetsCurrent()
		{
		}

		public PatternThatSetsCurrent(net.sf.saxon.pattern.Pattern pattern0)
		{
			this.wrappedPattern = pattern0;
		}

		public virtual net.sf.saxon.pattern.Pattern getWrappedPattern()
		{
			return wrappedPattern;
		}

		public virtual net.sf.saxon.expr.LocalBinding getCurrentBinding()
		{
			throw new net.sf.saxon.trans.XPathException("PatternThatSetsCurrent.getCurrentBinding is not available in the engine stand-in");
		}
	}
}
