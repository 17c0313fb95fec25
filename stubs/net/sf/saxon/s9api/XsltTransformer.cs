// Stand-in for the base engine's XsltTransformer: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class XsltTransformer : java.lang.Object
	{
		private net.sf.saxon.s9api.XdmDestination destination;

		public virtual void setDestination(net.sf.saxon.s9api.XdmDestination xdmDestination0)
		{
			this.destination = xdmDestination0;
		}

		private net.sf.saxon.s9api.XdmNode initialContextNode;

		public virtual void setInitialContextNode(net.sf.saxon.s9api.XdmNode xdmNode0)
		{
			this.initialContextNode = xdmNode0;
		}

		private net.sf.saxon.s9api.QName initialTemplate;

		public virtual void setInitialTemplate(net.sf.saxon.s9api.QName qName0)
		{
			this.initialTemplate = qName0;
		}

		private readonly global::java.util.HashMap parameters = new global::java.util.HashMap();

		public virtual void setParameter(net.sf.saxon.s9api.QName qName0, object arg1)
		{
			parameters.put(qName0, arg1);
		}

		/// <summary>
		/// This runs nothing and fills no destination, unlike Saxon.
		/// </summary>
		public virtual void transform()
		{
		}
	}
}
