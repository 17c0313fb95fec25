// Stand-in for the base engine's Date: the members that the files call or override.
namespace net.sf.saxon.option.exslt
{
	public class Date : java.lang.Object
	{
	}
}
