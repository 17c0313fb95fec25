// Stand-in for the base engine's SubstringMatcher: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface SubstringMatcher
	{
	}
}
