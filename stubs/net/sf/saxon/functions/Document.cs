// Stand-in for the base engine's Document: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Document : java.lang.Object
	{
	}
}
