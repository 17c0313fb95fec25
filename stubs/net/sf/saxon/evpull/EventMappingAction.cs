// Stand-in for the base engine's EventMappingAction: the members that the files call or override.
namespace net.sf.saxon.evpull
{
	public class EventMappingAction : java.lang.Object
	{
		public EventMappingAction()
		{
		}

		public EventMappingAction(net.sf.saxon.expr.XPathContext xPathContext0, object arg1, object arg2, object arg3)
		{
		}
	}
}
