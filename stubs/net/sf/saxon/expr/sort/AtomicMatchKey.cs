// Stand-in for the base engine's AtomicMatchKey: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public interface AtomicMatchKey
	{
		net.sf.saxon.value.AtomicValue asAtomic();
	}
}
