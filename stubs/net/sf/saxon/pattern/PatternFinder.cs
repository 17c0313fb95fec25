// Stand-in for the base engine's PatternFinder: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public interface PatternFinder
	{
	}
}
