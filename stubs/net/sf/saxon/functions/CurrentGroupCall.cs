// Stand-in for the base engine's CurrentGroupCall: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class CurrentGroupCall : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.instruct.ForEachGroup getControllingInstruction()
		{
			throw new net.sf.saxon.trans.XPathException("CurrentGroupCall.getControllingInstruction is not available in the engine stand-in");
		}

		public virtual bool isInLoop()
		{
			throw new net.sf.saxon.trans.XPathException("CurrentGroupCall.isInLoop is not available in the engine stand-in");
		}
	}
}
