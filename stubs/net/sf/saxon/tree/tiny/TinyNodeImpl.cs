// Stand-in for the base engine's TinyNodeImpl: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyNodeImpl : java.lang.Object, net.sf.saxon.om.NodeInfo
	{
		public virtual int getNodeNumber()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getNodeNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.tiny.TinyNodeImpl getParent()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getParent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.atomize is not available in the engine stand-in");
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.NodeInfo.atomize()
		{
			return (net.sf.saxon.om.AtomicSequence)(object)atomize();
		}

		net.sf.saxon.om.AtomicSequence net.sf.saxon.om.Item.atomize()
		{
			return (net.sf.saxon.om.AtomicSequence)(object)atomize();
		}

		public virtual int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.compareOrder is not available in the engine stand-in");
		}

		int net.sf.saxon.om.NodeInfo.compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return (int)(object)compareOrder(nodeInfo0);
		}

		public virtual void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
		}

		void net.sf.saxon.om.NodeInfo.copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			copy(@out, copyOptions, locationId);
		}

		public virtual void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
		}

		void net.sf.saxon.om.NodeInfo.generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0)
		{
			generateId(fastStringBuffer0);
		}

		public virtual string getAttributeValue(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getAttributeValue is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getAttributeValue(string arg0, string arg1)
		{
			return (string)(object)getAttributeValue(arg0, arg1);
		}

		public virtual string getBaseURI()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getBaseURI is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getBaseURI()
		{
			return (string)(object)getBaseURI();
		}

		public virtual int getColumnNumber()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getColumnNumber is not available in the engine stand-in");
		}

		int net.sf.saxon.om.NodeInfo.getColumnNumber()
		{
			return (int)(object)getColumnNumber();
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getConfiguration is not available in the engine stand-in");
		}

		net.sf.saxon.Configuration net.sf.saxon.om.NodeInfo.getConfiguration()
		{
			return (net.sf.saxon.Configuration)(object)getConfiguration();
		}

		public virtual net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getDeclaredNamespaces is not available in the engine stand-in");
		}

		net.sf.saxon.om.NamespaceBinding[] net.sf.saxon.om.NodeInfo.getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0)
		{
			return (net.sf.saxon.om.NamespaceBinding[])(object)getDeclaredNamespaces(namespaceBindings0);
		}

		public virtual string getDisplayName()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getDisplayName is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getDisplayName()
		{
			return (string)(object)getDisplayName();
		}

		public virtual int getLineNumber()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getLineNumber is not available in the engine stand-in");
		}

		int net.sf.saxon.om.NodeInfo.getLineNumber()
		{
			return (int)(object)getLineNumber();
		}

		public virtual string getLocalPart()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getLocalPart is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getLocalPart()
		{
			return (string)(object)getLocalPart();
		}

		public virtual net.sf.saxon.om.NamePool getNamePool()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getNamePool is not available in the engine stand-in");
		}

		net.sf.saxon.om.NamePool net.sf.saxon.om.NodeInfo.getNamePool()
		{
			return (net.sf.saxon.om.NamePool)(object)getNamePool();
		}

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getNodeKind is not available in the engine stand-in");
		}

		int net.sf.saxon.om.NodeInfo.getNodeKind()
		{
			return (int)(object)getNodeKind();
		}

		net.sf.saxon.om.NodeInfo net.sf.saxon.om.NodeInfo.getParent()
		{
			return (net.sf.saxon.om.NodeInfo)(object)getParent();
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getPrefix is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getPrefix()
		{
			return (string)(object)getPrefix();
		}

		public virtual net.sf.saxon.om.NodeInfo getRoot()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getRoot is not available in the engine stand-in");
		}

		net.sf.saxon.om.NodeInfo net.sf.saxon.om.NodeInfo.getRoot()
		{
			return (net.sf.saxon.om.NodeInfo)(object)getRoot();
		}

		public virtual net.sf.saxon.type.SchemaType getSchemaType()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getSchemaType is not available in the engine stand-in");
		}

		net.sf.saxon.type.SchemaType net.sf.saxon.om.NodeInfo.getSchemaType()
		{
			return (net.sf.saxon.type.SchemaType)(object)getSchemaType();
		}

		public virtual string getStringValue()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getStringValue is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getStringValue()
		{
			return (string)(object)getStringValue();
		}

		string net.sf.saxon.om.Item.getStringValue()
		{
			return (string)(object)getStringValue();
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getStringValueCS is not available in the engine stand-in");
		}

		global::java.lang.CharSequence net.sf.saxon.om.NodeInfo.getStringValueCS()
		{
			return (global::java.lang.CharSequence)(object)getStringValueCS();
		}

		global::java.lang.CharSequence net.sf.saxon.om.Item.getStringValueCS()
		{
			return (global::java.lang.CharSequence)(object)getStringValueCS();
		}

		public virtual string getSystemId()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getSystemId is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getSystemId()
		{
			return (string)(object)getSystemId();
		}

		string global::javax.xml.transform.Source.getSystemId()
		{
			return (string)(object)getSystemId();
		}

		public virtual net.sf.saxon.om.TreeInfo getTreeInfo()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getTreeInfo is not available in the engine stand-in");
		}

		net.sf.saxon.om.TreeInfo net.sf.saxon.om.NodeInfo.getTreeInfo()
		{
			return (net.sf.saxon.om.TreeInfo)(object)getTreeInfo();
		}

		public virtual string getURI()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.getURI is not available in the engine stand-in");
		}

		string net.sf.saxon.om.NodeInfo.getURI()
		{
			return (string)(object)getURI();
		}

		public virtual bool hasChildNodes()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.hasChildNodes is not available in the engine stand-in");
		}

		bool net.sf.saxon.om.NodeInfo.hasChildNodes()
		{
			return (bool)(object)hasChildNodes();
		}

		public virtual bool isId()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.isId is not available in the engine stand-in");
		}

		bool net.sf.saxon.om.NodeInfo.isId()
		{
			return (bool)(object)isId();
		}

		public virtual bool isIdref()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.isIdref is not available in the engine stand-in");
		}

		bool net.sf.saxon.om.NodeInfo.isIdref()
		{
			return (bool)(object)isIdref();
		}

		public virtual bool isNilled()
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.isNilled is not available in the engine stand-in");
		}

		bool net.sf.saxon.om.NodeInfo.isNilled()
		{
			return (bool)(object)isNilled();
		}

		public virtual bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.isSameNodeInfo is not available in the engine stand-in");
		}

		bool net.sf.saxon.om.NodeInfo.isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return (bool)(object)isSameNodeInfo(nodeInfo0);
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber)
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.iterateAxis is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			throw new net.sf.saxon.trans.XPathException("TinyNodeImpl.iterateAxis is not available in the engine stand-in");
		}

		net.sf.saxon.tree.iter.AxisIterator net.sf.saxon.om.NodeInfo.iterateAxis(byte axisNumber)
		{
			return (net.sf.saxon.tree.iter.AxisIterator)(object)iterateAxis(axisNumber);
		}

		net.sf.saxon.tree.iter.AxisIterator net.sf.saxon.om.NodeInfo.iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			return (net.sf.saxon.tree.iter.AxisIterator)(object)iterateAxis(axisNumber, nodeTest);
		}
	}
}
