// Stand-in for the base engine's TextFragmentValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class TextFragmentValue : java.lang.Object
	{
	}
}
