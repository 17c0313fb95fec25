// Stand-in for the base engine's MapSizeCall: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class MapSizeCall : net.sf.saxon.lib.ExtensionFunctionCall
	{
		public MapSizeCall()
		{
		}

		public MapSizeCall(net.sf.saxon.lib.ExtensionFunctionDefinition mapSize0)
		{
		}
	}
}
