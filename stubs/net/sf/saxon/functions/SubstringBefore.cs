// Stand-in for the base engine's SubstringBefore: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class SubstringBefore : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "SubstringBeforeCompiler";
		}

		public virtual net.sf.saxon.lib.SubstringMatcher getStringCollator()
		{
			throw new net.sf.saxon.trans.XPathException("SubstringBefore.getStringCollator is not available in the engine stand-in");
		}
	}
}
