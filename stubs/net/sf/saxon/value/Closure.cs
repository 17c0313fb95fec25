// Stand-in for the base engine's Closure: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class Closure : net.sf.saxon.value.Value
	{
	}
}
