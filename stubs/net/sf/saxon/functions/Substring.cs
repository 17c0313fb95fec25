// Stand-in for the base engine's Substring: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Substring : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "SubstringCompiler";
		}
	}
}
