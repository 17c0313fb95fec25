// Stand-in for the base engine's TailCallReturner: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public interface TailCallReturner
	{
		net.sf.saxon.expr.instruct.TailCall processLeavingTail(net.sf.saxon.expr.XPathContext xPathContext0);
	}
}
