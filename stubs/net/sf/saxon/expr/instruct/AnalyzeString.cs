// Stand-in for the base engine's AnalyzeString: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class AnalyzeString : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.regex.RegularExpression patternExpression;

		public AnalyzeString()
		{
		}

		public AnalyzeString(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1, net.sf.saxon.expr.Expression expression2, net.sf.saxon.expr.Expression expression3, net.sf.saxon.expr.Expression expression4, net.sf.saxon.regex.RegularExpression regularExpression5)
		{
			this.patternExpression = regularExpression5;
		}

		public virtual net.sf.saxon.expr.Expression getFlags()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getFlags is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getFlagsExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getFlagsExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getMatching()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getMatching is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getMatchingExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getMatchingExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNonMatching()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getNonMatching is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getNonMatchingExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getNonMatchingExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.regex.RegularExpression getPatternExpression()
		{
			return patternExpression;
		}

		public virtual net.sf.saxon.expr.Expression getRegex()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getRegex is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getRegexExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getRegexExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelect()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getSelect is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.getSelectExpression is not available in the engine stand-in");
		}

		public virtual bool isAllow30features()
		{
			throw new net.sf.saxon.trans.XPathException("AnalyzeString.isAllow30features is not available in the engine stand-in");
		}
	}
}
