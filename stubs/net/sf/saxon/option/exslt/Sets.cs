// Stand-in for the base engine's Sets: the members that the files call or override.
namespace net.sf.saxon.option.exslt
{
	public class Sets : java.lang.Object
	{
	}
}
