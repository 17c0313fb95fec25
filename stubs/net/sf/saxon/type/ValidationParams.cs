// Stand-in for the base engine's ValidationParams: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class ValidationParams : java.lang.Object
	{
		public virtual net.sf.saxon.om.Sequence get(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("ValidationParams.get is not available in the engine stand-in");
		}

		public virtual bool isEmpty()
		{
			throw new net.sf.saxon.trans.XPathException("ValidationParams.isEmpty is not available in the engine stand-in");
		}

		public virtual void put(object arg0, net.sf.saxon.om.GroundedValue groundedValue1)
		{
		}

		public static void setValidationParams(global::java.util.Map map0, net.sf.saxon.type.ValidationParams validationParams1, net.sf.saxon.sxpath.XPathDynamicContext xPathDynamicContext2)
		{
		}
	}
}
