// Stand-in for the base engine's NodeImpl: the members that the files call or override.
namespace net.sf.saxon.tree.linked
{
	public class NodeImpl : java.lang.Object, net.sf.saxon.om.NodeInfo, net.sf.saxon.expr.parser.Location
	{
		// A node of the linked tree is its own location (the schema reader hands nodes on as locators).
		public virtual string getPublicId()
		{
			return null;
		}

		public virtual net.sf.saxon.expr.parser.Location saveLocation()
		{
			return new net.sf.saxon.expr.parser.ExplicitLocation(getSystemId(), getLineNumber(), getColumnNumber());
		}

		public virtual string getAttributeValue(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getAttributeValue is not available in the engine stand-in");
		}

		public virtual string getDisplayName()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getDisplayName is not available in the engine stand-in");
		}

		public virtual int getFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getFingerprint is not available in the engine stand-in");
		}

		public virtual string getLocalPart()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getLocalPart is not available in the engine stand-in");
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getNodeKind is not available in the engine stand-in");
		}

		public virtual object getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getStringValueCS is not available in the engine stand-in");
		}

		public virtual global::java.net.URI getURI()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getURI is not available in the engine stand-in");
		}

		public virtual string getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getBaseURI is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.linked.ElementImpl getParent()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getParent is not available in the engine stand-in");
		}

		public virtual string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getSystemId is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey asMapKey()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.asMapKey is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.atomize is not available in the engine stand-in");
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.compareOrder is not available in the engine stand-in");
		}

		public virtual int comparePosition(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.comparePosition is not available in the engine stand-in");
		}

		public virtual void copy(object arg0, int arg1, object arg2)
		{
		}

		public virtual bool equals(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.equals is not available in the engine stand-in");
		}

		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
		}

		public virtual object getAttributeValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getAttributeValue is not available in the engine stand-in");
		}

		public virtual int getColumnNumber()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getColumnNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getConfiguration is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getDeclaredNamespaces is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.DocumentInfo getDocumentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getDocumentRoot is not available in the engine stand-in");
		}

		public virtual int getLength()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getLength is not available in the engine stand-in");
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getLineNumber is not available in the engine stand-in");
		}

		public virtual int getNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getNameCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getNamePool is not available in the engine stand-in");
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getPrefix is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getRoot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getSchemaType is not available in the engine stand-in");
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getStringValue is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getTreeInfo is not available in the engine stand-in");
		}

		public virtual int getTypeAnnotation()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.getTypeAnnotation is not available in the engine stand-in");
		}

		public virtual bool hasChildNodes()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.hasChildNodes is not available in the engine stand-in");
		}

		public virtual bool hasFingerprint()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.hasFingerprint is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Item head()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.head is not available in the engine stand-in");
		}

		public virtual bool isId()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.isId is not available in the engine stand-in");
		}

		public virtual bool isIdref()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.isIdref is not available in the engine stand-in");
		}

		public virtual bool isNilled()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.isNilled is not available in the engine stand-in");
		}

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.isSameNodeInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.iterate is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(int arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.materialize is not available in the engine stand-in");
		}

		public virtual void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			throw new net.sf.saxon.trans.XPathException("NodeImpl.iterateAxis is not available in the engine stand-in");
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

		global::java.lang.CharSequence net.sf.saxon.om.NodeInfo.getStringValueCS()
		{
			return (global::java.lang.CharSequence)(object)getStringValueCS();
		}

		global::java.lang.CharSequence net.sf.saxon.om.Item.getStringValueCS()
		{
			return (global::java.lang.CharSequence)(object)getStringValueCS();
		}

		string net.sf.saxon.om.NodeInfo.getURI()
		{
			return (string)(object)getURI();
		}

		public virtual void copy(net.sf.saxon.@event.Receiver receiver0, int arg1, net.sf.saxon.expr.parser.ExplicitLocation explicitLocation2)
		{
		}
	}
}
