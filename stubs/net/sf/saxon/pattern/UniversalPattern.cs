// Stand-in for the base engine's UniversalPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class UniversalPattern : net.sf.saxon.pattern.Pattern
	{
	}
}
