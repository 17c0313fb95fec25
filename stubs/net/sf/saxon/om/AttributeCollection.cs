// Stand-in for the base engine's AttributeCollection: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class AttributeCollection : java.lang.Object
	{
		public int Length;

		public virtual int getIndex(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getIndex is not available in the engine stand-in");
		}

		public virtual int getIndexByFingerprint(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getIndexByFingerprint is not available in the engine stand-in");
		}

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getLength is not available in the engine stand-in");
		}

		public virtual string getLocalName(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getLocalName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getLocation is not available in the engine stand-in");
		}

		public virtual int getLocationId(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getLocationId is not available in the engine stand-in");
		}

		public virtual int getNameCode(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getNameCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeName getNodeName(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getNodeName is not available in the engine stand-in");
		}

		public virtual string getPrefix(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getPrefix is not available in the engine stand-in");
		}

		public virtual int getProperties(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getProperties is not available in the engine stand-in");
		}

		public virtual string getQName(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getQName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SimpleType getTypeAnnotation(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual string getURI(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getURI is not available in the engine stand-in");
		}

		public virtual string getValue(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getValue is not available in the engine stand-in");
		}

		public virtual string getValue(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getValue is not available in the engine stand-in");
		}

		public virtual string getValueByFingerprint(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getValueByFingerprint is not available in the engine stand-in");
		}
	}
}
