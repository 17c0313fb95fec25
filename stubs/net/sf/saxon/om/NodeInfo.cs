// Stand-in for the base engine's NodeInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface NodeInfo : net.sf.saxon.om.Item, javax.xml.transform.Source
	{
		void javax.xml.transform.Source.setSystemId(string systemId)
		{
			throw new java.lang.UnsupportedOperationException("setSystemId");
		}

		net.sf.saxon.om.AtomicSequence atomize();

		int compareOrder(net.sf.saxon.om.NodeInfo nodeInfo0);

		int comparePosition(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.comparePosition is not available in the engine stand-in");
		}

		void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId);

		bool equals(object obj);

		bool equals(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return equals((object)nodeInfo0);
		}

		public static net.sf.saxon.tree.iter.AxisIterator defaultIterateAxis(net.sf.saxon.om.NodeInfo nodeInfo0, byte arg1)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultIterateAxis is not available in the engine stand-in");
		}

		/// <summary>
		/// Writes nothing to the receiver in this stub. Saxon's copy sends the whole node to it.
		/// </summary>
		public static void defaultCopy(net.sf.saxon.om.NodeInfo fleetingNode0, net.sf.saxon.@event.Receiver receiver1, int arg2, net.sf.saxon.expr.parser.Location location3)
		{
		}

		public static bool defaultIsSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultIsSameNodeInfo is not available in the engine stand-in");
		}

		public static string defaultGetPublicId(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultGetPublicId is not available in the engine stand-in");
		}

		public static int defaultGetLineNumber(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultGetLineNumber is not available in the engine stand-in");
		}

		public static int defaultGetColumnNumber(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultGetColumnNumber is not available in the engine stand-in");
		}

		public static bool defaultIsId(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultIsId is not available in the engine stand-in");
		}

		public static bool defaultIsIdref(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultIsIdref is not available in the engine stand-in");
		}

		public static bool defaultIsNilled(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultIsNilled is not available in the engine stand-in");
		}

		public static string defaultToShortString(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultToShortString is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.Genre defaultGetGenre(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.defaultGetGenre is not available in the engine stand-in");
		}

		void generateId(net.sf.saxon.tree.util.FastStringBuffer fastStringBuffer0);

		object getAttributeValue(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.getAttributeValue is not available in the engine stand-in");
		}

		string getAttributeValue(string arg0, string arg1);

		string getBaseURI();

		int getColumnNumber();

		net.sf.saxon.Configuration getConfiguration();

		net.sf.saxon.om.NamespaceBinding[] getDeclaredNamespaces(net.sf.saxon.om.NamespaceBinding[] namespaceBindings0);

		string getDisplayName();

		net.sf.saxon.om.DocumentInfo getDocumentRoot()
		{
			return getRoot() as net.sf.saxon.om.DocumentInfo;
		}

		int getFingerprint()
		{
			return getNamePool().allocateFingerprint(getURI(), getLocalPart());
		}

		int getLineNumber();

		string getLocalPart();

		int getNameCode()
		{
			return getFingerprint();
		}

		net.sf.saxon.om.NamePool getNamePool();

		int getNodeKind();

		net.sf.saxon.om.NodeInfo getParent();

		string getPrefix();

		net.sf.saxon.om.NodeInfo getRoot();

		net.sf.saxon.type.SchemaType getSchemaType();

		string getStringValue();

		global::java.lang.CharSequence getStringValueCS();

		string getSystemId();

		net.sf.saxon.om.TreeInfo getTreeInfo();

		int getTypeAnnotation()
		{
			throw new net.sf.saxon.trans.XPathException("NodeInfo.getTypeAnnotation is not available in the engine stand-in");
		}

		string getURI();

		bool hasChildNodes();

		bool hasFingerprint()
		{
			return false;
		}

		int hashCode();

		bool isId();

		bool isIdref();

		bool isNilled();

		bool isSameNodeInfo(net.sf.saxon.om.NodeInfo nodeInfo0);

		net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber);

		net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest);

		net.sf.saxon.tree.iter.AxisIterator iterateAxis(int axisNumber)
		{
			return iterateAxis((byte)axisNumber);
		}

		net.sf.saxon.tree.iter.AxisIterator iterateAxis(int axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
		{
			return iterateAxis((byte)axisNumber, nodeTest);
		}
	}
}
