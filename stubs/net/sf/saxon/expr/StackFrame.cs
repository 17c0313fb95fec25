// Stand-in for the base engine's StackFrame: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class StackFrame : java.lang.Object
	{
		public virtual net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
		{
			throw new net.sf.saxon.trans.XPathException("StackFrame.getStackFrameMap is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence[] getStackFrameValues()
		{
			throw new net.sf.saxon.trans.XPathException("StackFrame.getStackFrameValues is not available in the engine stand-in");
		}

		public virtual void pushDynamicValue(net.sf.saxon.om.Sequence sequence0)
		{
		}
	}
}
