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

		public virtual net.sf.saxon.om.AttributeCollection getAttributeList()
		{
			return attributeList;
		}

		public override string getAttributeValue(string arg0, string arg1)
		{
			return attributeList == null ? null : attributeList.getValue(arg0, arg1);
		}

		public virtual net.sf.saxon.om.NodeInfo getDocumentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getDocumentRoot is not available in the engine stand-in");
		}

		public override int getLineNumber()
		{
			return lineNumber;
		}

		public virtual net.sf.saxon.tree.linked.NodeImpl getParent()
		{
			return parentNode as NodeImpl;
		}

		public override string getSystemId()
		{
			return systemId;
		}

		public virtual string getURIForPrefix(string arg0, bool arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getURIForPrefix is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, net.sf.saxon.pattern.NameTest nameTest1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.iterateAxis is not available in the engine stand-in");
		}

		public override int getColumnNumber()
		{
			return columnNumber;
		}

		public override net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return namespaceList ?? net.sf.saxon.om.NamespaceBinding.EMPTY_ARRAY;
		}

		public override net.sf.saxon.type.SchemaType getSchemaType()
		{
			return elementType;
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getStringValueCS is not available in the engine stand-in");
		}

		public virtual string getURI()
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.getURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ElementImpl.iterateAxis is not available in the engine stand-in");
		}

		public override net.sf.saxon.expr.parser.Location saveLocation()
		{
			return new net.sf.saxon.expr.parser.ExplicitLocation(systemId, lineNumber, columnNumber);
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
