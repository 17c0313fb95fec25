// Stand-in for the base engine's StringLength_1: the system function string-length.
namespace net.sf.saxon.functions
{
	public class StringLength_1 : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "StringLengthCompiler";
		}
	}
}
