// Stand-in for the base engine's TraceListener: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class TraceListener : java.lang.Object
	{
		public virtual void enter(net.sf.saxon.trace.InstructionInfo instructionInfo0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
		}

		public virtual void leave(net.sf.saxon.trace.InstructionInfo instructionInfo0)
		{
		}

		public virtual void close()
		{
		}

		public virtual void endCurrentItem(net.sf.saxon.om.Item item0)
		{
		}

		public virtual void startCurrentItem(net.sf.saxon.om.Item item0)
		{
		}
	}
}
