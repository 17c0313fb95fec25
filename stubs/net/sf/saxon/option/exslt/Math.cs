// Stand-in for the base engine's Math: the members that the files call or override.
namespace net.sf.saxon.option.exslt
{
	public class Math : java.lang.Object
	{
	}
}
