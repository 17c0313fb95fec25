// Stand-in for the base engine's NodeName_1: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class NodeName_1 : net.sf.saxon.functions.SystemFunction
	{
	}
}
