// Stand-in for the base engine's ElementImpl: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public class ElementImpl : net.sf.saxon.tree.linked.NodeImpl, net.sf.saxon.expr.parser.Location, net.sf.saxon.om.NodeInfo
	{
		// What the tree builder's node factory hands over as it builds the element.
		private net.sf.saxon.om.NodeName nodeName;

		private net.sf.saxon.type.SchemaType elementType;

		private net.sf.saxon.om.AttributeCollection attributeList;

		private net.sf.saxon.om.NodeInfo parentNode;

		private int sequenceNumber;

		private net.sf.saxon.om.NamespaceBinding[] namespaceList;

		private string systemId;

		private int lineNumber = -1;

		private int columnNumber = -1;

		public virtual void initialise(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType elementType, net.sf.saxon.tree.util.AttributeCollectionImpl atts, net.sf.saxon.om.NodeInfo parent, int sequenceNumber)
		{
			this.nodeName = elemName;
			this.elementType = elementType;
			this.attributeList = atts;
			this.parentNode = parent;
			this.sequenceNumber = sequenceNumber;
		}

		public virtual void setNamespaceDeclarations(net.sf.saxon.om.NamespaceBinding[] namespaces, int namespacesUsed)
		{
			namespaceList = new net.sf.saxon.om.NamespaceBinding[namespacesUsed];
			global::System.Array.Copy(namespaces, namespaceList, namespacesUsed);
		}

		public virtual void setLocation(string systemId, int line, int column)
		{
			this.systemId = systemId;
			this.lineNumber = line;
			this.columnNumber = column;
		}

		public virtual net.sf.saxon.om.NodeName getNodeName()
		{
			return nodeName;
		}

		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
		}

		public virtual net.sf.saxon.om.AttributeCollection getAttributeList()
		{
			return attributeList;
		}

		public virtual string getAttributeValue(string arg0, string arg1)
		{
			return attributeList == null ? null : attributeList.getValue(arg0, arg1);
		}

		public virtual string getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getConfiguration is not available in the engine stand-in");
		}

		public virtual string getDisplayName()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getDisplayName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeInfo getDocumentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getDocumentRoot is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			return lineNumber;
		}

		public virtual string getLocalPart()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getLocalPart is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getNamePool is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.linked.NodeImpl getParent()
		{
			return parentNode as NodeImpl;
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, net.sf.saxon.pattern.NameTest nameTest1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.asMapKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.atomize is not available in the engine stand-in");
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.compareOrder is not available in the engine stand-in");
		}

		public virtual int comparePosition(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.comparePosition is not available in the engine stand-in");
		}

		public virtual void copy(object arg0, int arg1, object arg2)
		{
		}

		public virtual bool equals(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.equals is not available in the engine stand-in");
		}

		public virtual object getAttributeValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getAttributeValue is not available in the engine stand-in");
		}

		public virtual int getColumnNumber()
		{
			return columnNumber;
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return namespaceList ?? net.sf.saxon.om.NamespaceBinding.EMPTY_ARRAY;
		}

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getLength is not available in the engine stand-in");
		}

		public virtual int getNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getNameCode is not available in the engine stand-in");
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getPrefix is not available in the engine stand-in");
		}

		public virtual string getPublicId()
		{
			return null;
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getRoot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			return elementType;
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getStringValue is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getStringValueCS is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getTreeInfo is not available in the engine stand-in");
		}

		public virtual int getTypeAnnotation()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual string getURI()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getURI is not available in the engine stand-in");
		}

		public virtual bool hasChildNodes()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.hasChildNodes is not available in the engine stand-in");
		}

		public virtual bool hasFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.hasFingerprint is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item head()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.head is not available in the engine stand-in");
		}

		public virtual bool isId()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.isId is not available in the engine stand-in");
		}

		public virtual bool isIdref()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.isIdref is not available in the engine stand-in");
		}

		public virtual bool isNilled()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.isNilled is not available in the engine stand-in");
		}

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.isSameNodeInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.iterate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.materialize is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			return new net.sf.saxon.expr.parser.ExplicitLocation(systemId, lineNumber, columnNumber);
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.NodeInfo.atomize()
		{
			return (net.sf.saxon.om.AtomicSequence)(object)atomize();
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.Item.atomize()
		{
			return (net.sf.saxon.om.AtomicSequence)(object)atomize();
		}

		net.sf.saxon.om.NodeInfo net.sf.saxon.om.NodeInfo.getParent()
		{
			return (net.sf.saxon.om.NodeInfo)(object)getParent();
		}

		public virtual void allowAttributes(net.sf.saxon.om.AttributeCollection attributeCollection0, string arg1, string arg2)
		{
		}
	}
}
