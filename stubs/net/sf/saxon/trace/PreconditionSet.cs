// Stand-in for the base engine's PreconditionSet: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public interface PreconditionSet
	{
	}
}
