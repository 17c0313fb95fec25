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
			int colon = arg1.IndexOf(':');
			this.structuredQName = new net.sf.saxon.om.StructuredQName(colon < 0 ? "" : arg1.Substring(0, colon), arg0, arg1.Substring(colon + 1));
		}

		public virtual string getClarkName()
		{
			return structuredQName.getClarkName();
		}

		public virtual string getLocalName()
		{
			return structuredQName.getLocalPart();
		}

		public virtual string getNamespaceURI()
		{
			return structuredQName.getURI();
		}

		public virtual string getPrefix()
		{
			return structuredQName.getPrefix();
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return structuredQName;
		}
	}
}
