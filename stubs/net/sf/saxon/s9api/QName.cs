// Stand-in for the base engine's QName: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class QName : java.lang.Object
	{
		private net.sf.saxon.om.StructuredQName structuredQName;

		public QName()
		{
		}

		public QName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.structuredQName = structuredQName0;
		}

		public QName(string arg0, string arg1)
		{
		}

		public virtual string getClarkName()
		{
			throw new net.sf.saxon.trans.XPathException("QName.getClarkName is not available in the engine stand-in");
		}

		public virtual string getLocalName()
		{
			throw new net.sf.saxon.trans.XPathException("QName.getLocalName is not available in the engine stand-in");
		}

		public virtual string getNamespaceURI()
		{
			throw new net.sf.saxon.trans.XPathException("QName.getNamespaceURI is not available in the engine stand-in");
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("QName.getPrefix is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return structuredQName;
		}
	}
}
