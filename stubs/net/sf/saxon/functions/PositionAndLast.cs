// Stand-in for the base engine's PositionAndLast: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class PositionAndLast : net.sf.saxon.functions.SystemFunction
	{
		public class Last : net.sf.saxon.functions.PositionAndLast
		{
			public override string getCompilerName()
			{
				return "LastCompiler";
			}

			public virtual bool isContextPossiblyUndefined()
			{
				throw new net.sf.saxon.trans.XPathException("Last.isContextPossiblyUndefined is not available in the engine stand-in");
			}
		}

		public class Position : net.sf.saxon.functions.PositionAndLast
		{
			public override string getCompilerName()
			{
				return "PositionCompiler";
			}

			public virtual bool isContextPossiblyUndefined()
			{
				throw new net.sf.saxon.trans.XPathException("Position.isContextPossiblyUndefined is not available in the engine stand-in");
			}
		}
	}
}
