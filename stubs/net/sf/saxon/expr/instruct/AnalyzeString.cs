// Stand-in for the base engine's AnalyzeString: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class AnalyzeString : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.regex.RegularExpression patternExpression;

		private net.sf.saxon.expr.Expression select, regex, flags, matching, nonMatching;

		public AnalyzeString()
		{
		}

		public AnalyzeString(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1, net.sf.saxon.expr.Expression expression2, net.sf.saxon.expr.Expression expression3, net.sf.saxon.expr.Expression expression4, net.sf.saxon.regex.RegularExpression regularExpression5)
		{
			this.patternExpression = regularExpression5;
			this.select = expression0;
			this.regex = expression1;
			this.flags = expression2;
			this.matching = expression3;
			this.nonMatching = expression4;
		}

		public virtual net.sf.saxon.expr.Expression getFlags()
		{
			return flags;
		}

		public virtual net.sf.saxon.expr.Expression getFlagsExpression()
		{
			return flags;
		}

		public virtual net.sf.saxon.expr.Expression getMatching()
		{
			return matching;
		}

		public virtual net.sf.saxon.expr.Expression getMatchingExpression()
		{
			return matching;
		}

		public virtual net.sf.saxon.expr.Expression getNonMatching()
		{
			return nonMatching;
		}

		public virtual net.sf.saxon.expr.Expression getNonMatchingExpression()
		{
			return nonMatching;
		}

		public virtual net.sf.saxon.regex.RegularExpression getPatternExpression()
		{
			return patternExpression;
		}

		public virtual net.sf.saxon.expr.Expression getRegex()
		{
			return regex;
		}

		public virtual net.sf.saxon.expr.Expression getRegexExpression()
		{
			return regex;
		}

		public virtual net.sf.saxon.expr.Expression getSelect()
		{
			return select;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return select;
		}

		public virtual bool isAllow30features()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.isAllow30features is not available in the engine stand-in");
		}
	}
}
