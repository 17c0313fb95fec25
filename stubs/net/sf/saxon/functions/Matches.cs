// Stand-in for the base engine's Matches: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Matches : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "MatchesCompiler";
		}

		public virtual net.sf.saxon.regex.RegularExpression getStaticRegex()
		{
			throw new net.sf.saxon.trans.XPathException("Matches.getStaticRegex is not available in the engine stand-in");
		}
	}
}
