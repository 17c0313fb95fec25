// Stand-in for the base engine's MapRemoveCall: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class MapRemoveCall : net.sf.saxon.lib.ExtensionFunctionCall
	{
		public MapRemoveCall()
		{
		}

		public MapRemoveCall(net.sf.saxon.lib.ExtensionFunctionDefinition mapRemove0)
		{
		}
	}
}
