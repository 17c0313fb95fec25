// Stand-in for the base engine's BasePatternWithPredicate: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class BasePatternWithPredicate : net.sf.saxon.pattern.Pattern
	{
		private net.sf.saxon.pattern.Pattern basePattern;

		public BasePatternWithPredicate()
		{
		}

		public BasePatternWithPredicate(net.sf.saxon.pattern.Pattern pattern0, object arg1)
		{
			this.basePattern = pattern0;
			this.predicate = arg1;
		}

		private object predicate;

		public virtual net.sf.saxon.pattern.Pattern getBasePattern()
		{
			return basePattern;
		}

		public virtual net.sf.saxon.expr.Expression getPredicate()
		{
			return (net.sf.saxon.expr.Expression)predicate;
		}
	}
}
