// Stand-in for the base engine's Trace: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Trace : net.sf.saxon.functions.SystemFunction
	{
		public virtual void notifyListener(string arg0, net.sf.saxon.om.Item item1, object arg2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
		}

		public static void traceItem(net.sf.saxon.om.Item item0, string arg1, net.sf.saxon.lib.Logger logger2)
		{
		}
	}
}
