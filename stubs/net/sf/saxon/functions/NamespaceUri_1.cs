// Stand-in for the base engine's NamespaceUri_1: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class NamespaceUri_1 : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "NamespaceUriFnCompiler";
		}
	}
}
