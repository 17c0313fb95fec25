// Stand-in for the base engine's Random: the members that the files call or override.
namespace net.sf.saxon.option.exslt
{
	public class Random : java.lang.Object
	{
	}
}
