// Stand-in for the base engine's DataElement: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class DataElement : java.lang.Object
	{
	}
}
