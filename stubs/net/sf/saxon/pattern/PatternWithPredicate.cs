// Stand-in for the base engine's PatternWithPredicate: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternWithPredicate : net.sf.saxon.pattern.Pattern
	{
		private net.sf.saxon.pattern.Pattern basePattern;

		private net.sf.saxon.expr.Expression predicate;

		public PatternWithPredicate()
		{
		}

		public PatternWithPredicate(net.sf.saxon.pattern.Pattern pattern0, net.sf.saxon.expr.Expression expression1)
		{
			this.basePattern = pattern0;
			this.predicate = expression1;
		}

		public virtual net.sf.saxon.pattern.Pattern getBasePattern()
		{
			return basePattern;
		}

		public virtual net.sf.saxon.expr.Expression getPredicate()
		{
			return predicate;
		}

	}
}
