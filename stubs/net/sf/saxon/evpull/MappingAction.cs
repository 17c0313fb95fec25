// Stand-in for the base engine's MappingAction: the members that the files call or override.
namespace net.sf.saxon.evpull
{
	public class MappingAction : java.lang.Object
	{
		public MappingAction()
		{
		}

		public MappingAction(net.sf.saxon.expr.XPathContext xPathContext0, object arg1, int arg2, object arg3)
		{
		}
	}
}
