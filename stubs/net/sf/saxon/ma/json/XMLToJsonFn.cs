// Stand-in for the base engine's XMLToJsonFn: the members that the files call or override.
namespace net.sf.saxon.ma.json
{
	public class XMLToJsonFn : net.sf.saxon.functions.SystemFunction
	{
	}
}
