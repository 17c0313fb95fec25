// Stand-in for the base engine's NotationSet: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface NotationSet
	{
	}
}
