// Stand-in for the base engine's CharSequence: the members that the files call or override.
namespace net.sf.saxon.charcode
{
	public class CharSequence : java.lang.Object
	{
	}
}
