// Stand-in for the base engine's AttributeCollection: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class AttributeCollection : java.lang.Object
	{
		public int Length;

		// The lookups by name answer from getNodeName and getValue of each attribute in turn.
		public virtual int getIndex(string arg0, string arg1)
		{
			for (int i = 0; i < getLength(); i++)
			{
				if (getNodeName(i).getURI() == arg0 && getNodeName(i).getLocalPart() == arg1)
				{
					return i;
				}
			}
			return -1;
		}

		public virtual int getIndexByFingerprint(object arg0)
		{
			for (int i = 0; i < getLength(); i++)
			{
				if (getNodeName(i).getFingerprint() == global::System.Convert.ToInt32(arg0))
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Throws in this stub, so every lookup in this class fails unless a subclass overrides it.
		/// Saxon's collection returns its attribute count here.
		/// </summary>
		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getLength is not available in the engine stand-in");
		}

		public virtual string getLocalName(int arg0)
		{
			return getNodeName(arg0).getLocalPart();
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
			return getNodeName(arg0).getNameCode();
		}

		public virtual net.sf.saxon.om.NodeName getNodeName(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getNodeName is not available in the engine stand-in");
		}

		public virtual string getPrefix(int arg0)
		{
			return getNodeName(arg0).getPrefix();
		}

		public virtual int getProperties(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getProperties is not available in the engine stand-in");
		}

		public virtual string getQName(int arg0)
		{
			return getNodeName(arg0).getDisplayName();
		}

		public virtual net.sf.saxon.type.SimpleType getTypeAnnotation(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual string getURI(int arg0)
		{
			return getNodeName(arg0).getURI();
		}

		public virtual string getValue(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AttributeCollection.getValue is not available in the engine stand-in");
		}

		public virtual string getValue(string arg0, string arg1)
		{
			int index = getIndex(arg0, arg1);
			return index < 0 ? null : getValue(index);
		}

		public virtual string getValueByFingerprint(int arg0)
		{
			int index = getIndexByFingerprint(arg0);
			return index < 0 ? null : getValue(index);
		}
	}
}
