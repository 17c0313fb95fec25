// Stand-in for the base engine's SubstringAfter: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class SubstringAfter : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "SubstringAfterCompiler";
		}

		public virtual net.sf.saxon.lib.SubstringMatcher getStringCollator()
		{
			throw new net.sf.saxon.trans.XPathException("SubstringAfter.getStringCollator is not available in the engine stand-in");
		}
	}
}
