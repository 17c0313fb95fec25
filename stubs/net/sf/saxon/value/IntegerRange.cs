// Stand-in for the base engine's IntegerRange: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class IntegerRange : java.lang.Object
	{
	}
}
