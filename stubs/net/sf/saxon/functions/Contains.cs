// Stand-in for the base engine's Contains: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Contains : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "ContainsCompiler";
		}

		public virtual net.sf.saxon.lib.SubstringMatcher getStringCollator()
		{
			throw new net.sf.saxon.trans.XPathException("Contains.getStringCollator is not available in the engine stand-in");
		}
	}
}
