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
		}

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
			throw new net.sf.saxon.trans.XPathException("AttributeLocation.getColumnNumber is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeLocation.getLineNumber is not available in the engine stand-in");
		}

		public virtual string getPublicId()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeLocation.getPublicId is not available in the engine stand-in");
		}

		public virtual string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeLocation.getSystemId is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeLocation.saveLocation is not available in the engine stand-in");
		}
	}
}
