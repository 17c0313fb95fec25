// Stand-in for the base engine's Sender: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class Sender : java.lang.Object
	{
		public static void send(global::javax.xml.transform.Source source0, object arg1, net.sf.saxon.lib.ParseOptions parseOptions2)
		{
		}
	}
}
