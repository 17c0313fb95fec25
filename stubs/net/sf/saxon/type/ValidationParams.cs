// Stand-in for the base engine's ValidationParams: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class ValidationParams : java.lang.Object
	{
		public virtual net.sf.saxon.om.Sequence get(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			return (net.sf.saxon.om.Sequence)parameters.get(structuredQName0);
		}

		private readonly global::java.util.HashMap parameters = new global::java.util.HashMap();

		public virtual bool isEmpty()
		{
			return parameters.isEmpty();
		}

		public virtual void put(object arg0, net.sf.saxon.om.GroundedValue groundedValue1)
		{
			parameters.put(arg0, groundedValue1);
		}

		/// <summary>
		/// Empty here, unlike Saxon, which adds defaults for declared parameters not supplied.
		/// </summary>
		public static void setValidationParams(global::java.util.Map map0, net.sf.saxon.type.ValidationParams validationParams1, net.sf.saxon.sxpath.XPathDynamicContext xPathDynamicContext2)
		{
		}
	}
}
