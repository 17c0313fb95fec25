// Stand-in for the base engine's LastPositionFinder: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface LastPositionFinder
	{
		int getLastPosition()
		{
			return getLength();
		}

		int getLength();
	}
}
