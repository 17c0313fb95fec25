// Stand-in for the base engine's StringJoin: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class StringJoin : net.sf.saxon.functions.SystemFunction
	{
		public override string getCompilerName()
		{
			return "StringJoinCompiler";
		}

		public virtual net.sf.saxon.expr.Expression[] getArguments()
		{
			throw new net.sf.saxon.trans.XPathException("StringJoin.getArguments is not available in the engine stand-in");
		}

		public virtual int getNumberOfArguments()
		{
			throw new net.sf.saxon.trans.XPathException("StringJoin.getNumberOfArguments is not available in the engine stand-in");
		}

		public virtual bool isReturnEmptyIfEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("StringJoin.isReturnEmptyIfEmpty is not available in the engine stand-in");
		}
	}
}
