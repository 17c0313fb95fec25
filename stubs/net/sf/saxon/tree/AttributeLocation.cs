// Stand-in for the base engine's AttributeLocation: the members that the files call or override.
namespace net.sf.saxon.tree
{
	public class AttributeLocation : java.lang.Object, net.sf.saxon.expr.parser.Location
	{
		private net.sf.saxon.om.StructuredQName elementName;

		public AttributeLocation()
		{
		}

		private net.sf.saxon.om.StructuredQName attributeName;

		public AttributeLocation(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.om.StructuredQName arg1, net.sf.saxon.expr.parser.Location location2)
		{
			this.elementName = structuredQName0;
			this.attributeName = arg1;
			this.location = location2;
		}

		// where the element's start tag is
		private net.sf.saxon.expr.parser.Location location;

		public virtual net.sf.saxon.om.StructuredQName getAttributeName()
		{
			return attributeName;
		}

		public virtual net.sf.saxon.om.StructuredQName getElementName()
		{
			return elementName;
		}

		public virtual int getColumnNumber()
		{
			return location == null ? -1 : location.getColumnNumber();
		}

		public virtual int getLineNumber()
		{
			return location == null ? -1 : location.getLineNumber();
		}

		public virtual string getPublicId()
		{
			return location == null ? null : location.getPublicId();
		}

		public virtual string getSystemId()
		{
			return location == null ? null : location.getSystemId();
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			return this;
		}
	}
}
