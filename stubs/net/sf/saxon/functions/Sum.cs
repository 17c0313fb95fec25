// Stand-in for the base engine's Sum: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Sum : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "SumCompiler";
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("Sum.getArguments is not available in the engine stand-in");
		}

		public virtual int getNumberOfArguments()
		{
			throw new net.sf.saxon.trans.XPathException("Sum.getNumberOfArguments is not available in the engine stand-in");
		}
	}
}
