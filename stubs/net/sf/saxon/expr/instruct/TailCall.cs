// Stand-in for the base engine's TailCall: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public interface TailCall
	{
		net.sf.saxon.expr.instruct.TailCall processLeavingTail();
	}
}
