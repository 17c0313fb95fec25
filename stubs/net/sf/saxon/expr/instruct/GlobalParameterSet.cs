// Stand-in for the base engine's GlobalParameterSet: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class GlobalParameterSet : java.lang.Object
	{
		public virtual net.sf.saxon.om.GroundedValue convertParameterValue(object arg0, object arg1, bool arg2, net.sf.saxon.expr.XPathContextMajor xPathContextMajor3)
		{
			throw new net.sf.saxon.trans.XPathException("GlobalParameterSet.convertParameterValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue get(object arg0)
		{
			return (net.sf.saxon.om.GroundedValue)parameters.get(arg0);
		}

		private readonly global::java.util.HashMap parameters = new global::java.util.HashMap();

		public virtual void put(net.sf.saxon.om.StructuredQName structuredQName0, object arg1)
		{
			parameters.put(structuredQName0, arg1);
		}
	}
}
