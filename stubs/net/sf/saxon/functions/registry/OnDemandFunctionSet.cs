// Stand-in for the base engine's OnDemandFunctionSet: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class OnDemandFunctionSet : java.lang.Object
	{
		public OnDemandFunctionSet()
		{
		}

		public OnDemandFunctionSet(net.sf.saxon.Configuration professionalConfiguration0, string arg1, string arg2)
		{
		}
	}
}
