// Stand-in for the base engine's Callable: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface Callable
	{
		net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments);

		object call()
		{
			throw new net.sf.saxon.trans.XPathException("Callable.call() is not available in the engine stand-in");
		}
	}
}
