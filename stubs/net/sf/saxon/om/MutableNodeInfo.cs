// Stand-in for the base engine's MutableNodeInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class MutableNodeInfo : java.lang.Object, net.sf.saxon.om.NodeInfo
	{
		public bool Deleted;

		public net.sf.saxon.om.MutableNodeInfo Root;

		public virtual void addAttribute(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SimpleType simpleType1, global::java.lang.CharSequence charSequence2, int arg3)
		{
		}

		public virtual void delete()
		{
		}

		public virtual object getAttributeValue(object arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getAttributeValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.MutableNodeInfo getParent()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getParent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getRoot is not available in the engine stand-in");
		}

		public virtual void insertChildren(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1, bool arg2)
		{
		}

		public virtual void insertSiblings(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1, bool arg2)
		{
		}

		public virtual bool isDeleted()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.isDeleted is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.@event.Builder newBuilder()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.newBuilder is not available in the engine stand-in");
		}

		public virtual void removeAttribute(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
		}

		public virtual void removeTypeAnnotation()
		{
		}

		public virtual void rename(net.sf.saxon.om.NodeName nodeName0)
		{
		}

		public virtual void replace(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1)
		{
		}

		public virtual void replaceStringValue(global::java.lang.CharSequence charSequence0)
		{
		}

		private object typeAnnotation;

		public virtual void setTypeAnnotation(object arg0)
		{
			this.typeAnnotation = arg0;
		}

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.asMapKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.atomize is not available in the engine stand-in");
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.compareOrder is not available in the engine stand-in");
		}

		public virtual int comparePosition(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.comparePosition is not available in the engine stand-in");
		}

		public virtual void copy(object arg0, int arg1, object arg2)
		{
		}

		public virtual bool equals(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.equals is not available in the engine stand-in");
		}

		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
		}

		public virtual object getAttributeValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getAttributeValue is not available in the engine stand-in");
		}

		public virtual string getAttributeValue(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getAttributeValue is not available in the engine stand-in");
		}

		public virtual string getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getBaseURI is not available in the engine stand-in");
		}

		public virtual int getColumnNumber()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getColumnNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getConfiguration is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getDeclaredNamespaces is not available in the engine stand-in");
		}

		public virtual string getDisplayName()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getDisplayName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.DocumentInfo getDocumentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getDocumentRoot is not available in the engine stand-in");
		}

		public virtual int getFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getFingerprint is not available in the engine stand-in");
		}

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getLength is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getLineNumber is not available in the engine stand-in");
		}

		public virtual string getLocalPart()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getLocalPart is not available in the engine stand-in");
		}

		public virtual int getNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getNameCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getNamePool is not available in the engine stand-in");
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getNodeKind is not available in the engine stand-in");
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getPrefix is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getSchemaType is not available in the engine stand-in");
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getStringValue is not available in the engine stand-in");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getStringValueCS is not available in the engine stand-in");
		}

		public virtual string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getSystemId is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getTreeInfo is not available in the engine stand-in");
		}

		public virtual int getTypeAnnotation()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual string getURI()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.getURI is not available in the engine stand-in");
		}

		public virtual bool hasChildNodes()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.hasChildNodes is not available in the engine stand-in");
		}

		public virtual bool hasFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.hasFingerprint is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item head()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.head is not available in the engine stand-in");
		}

		public virtual bool isId()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.isId is not available in the engine stand-in");
		}

		public virtual bool isIdref()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.isIdref is not available in the engine stand-in");
		}

		public virtual bool isNilled()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.isNilled is not available in the engine stand-in");
		}

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.isSameNodeInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.iterate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.materialize is not available in the engine stand-in");
		}

		public virtual void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			throw new net.sf.saxon.trans.XPathException("MutableNodeInfo.iterateAxis is not available in the engine stand-in");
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

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
		}
	}
}
