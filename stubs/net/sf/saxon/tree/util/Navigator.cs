// Stand-in for the base engine's Navigator: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class Navigator : java.lang.Object
	{
		/// <summary>
		/// Empty here, so nothing reaches the receiver; Saxon's Navigator.copy writes the node to
		/// it.
		/// </summary>
		public static void copy(net.sf.saxon.evpull.PullEvent fleetingNode0, net.sf.saxon.@event.Receiver receiver1, int arg2, int arg3)
		{
		}

		public static net.sf.saxon.tree.iter.AxisIterator filteredSingleton(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.pattern.NodeTest nodeTest1)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.filteredSingleton is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.AbsolutePath getAbsolutePath(net.sf.saxon.om.NodeInfo nodeInfo0)
		{
			return net.sf.saxon.om.AbsolutePath.pathToNode(nodeInfo0);
		}

		public static object getAttributeValue(net.sf.saxon.om.NodeInfo nodeInfo0, string arg1, string arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.getAttributeValue is not available in the engine stand-in");
		}

		public static string getBaseURI(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.getBaseURI is not available in the engine stand-in");
		}

		public static string getInheritedAttributeValue(net.sf.saxon.om.NodeInfo nodeInfo0, string arg1, string arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.getInheritedAttributeValue is not available in the engine stand-in");
		}

		public static object getNumberSimple(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.getNumberSimple is not available in the engine stand-in");
		}

		// A path from the root to the node, such as /a/b[2]/@c or /a/text()[1]: each step gives the
		// node's position among the preceding siblings of the same kind and name.
		public static string getPath(object arg0)
		{
			net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)arg0;
			net.sf.saxon.om.NodeInfo parent = node.getParent();
			string prefix = parent == null || parent.getNodeKind() == net.sf.saxon.type.Type.DOCUMENT ? "" : getPath(parent);
			string step;
			switch (node.getNodeKind())
			{
				case net.sf.saxon.type.Type.DOCUMENT:
					return "/";
				case net.sf.saxon.type.Type.ATTRIBUTE:
					return prefix + "/@" + node.getDisplayName();
				case net.sf.saxon.type.Type.ELEMENT:
					step = node.getDisplayName();
					break;
				case net.sf.saxon.type.Type.TEXT:
					step = "text()";
					break;
				case net.sf.saxon.type.Type.COMMENT:
					step = "comment()";
					break;
				default:
					step = "processing-instruction()";
					break;
			}
			int position = 1;
			net.sf.saxon.tree.iter.AxisIterator siblings = node.iterateAxis(net.sf.saxon.om.AxisInfo.PRECEDING_SIBLING);
			for (net.sf.saxon.om.NodeInfo sibling = siblings.next(); sibling != null; sibling = siblings.next())
			{
				if (sibling.getNodeKind() == node.getNodeKind() && sibling.getDisplayName() == node.getDisplayName())
				{
					position++;
				}
			}
			return prefix + "/" + step + "[" + position + "]";
		}

		public static global::java.nio.file.Path getPath(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.expr.XPathContext xPathContext1)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.getPath is not available in the engine stand-in");
		}

		public static int getSiblingPosition(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.pattern.NodeTest nodeTest1, int arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.getSiblingPosition is not available in the engine stand-in");
		}

		public static bool isAncestorOrSelf(net.sf.saxon.om.NodeInfo nodeInfo0, net.sf.saxon.om.NodeInfo nodeInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("Navigator.isAncestorOrSelf is not available in the engine stand-in");
		}

		/// <summary>
		/// Keeps neither argument and cannot be iterated here; Saxon's AncestorEnumeration walks up
		/// the ancestors.
		/// </summary>
		public class AncestorEnumeration : java.lang.Object
		{
			public AncestorEnumeration()
			{
			}

			public AncestorEnumeration(net.sf.saxon.om.NodeInfo nodeInfo0, bool arg1)
			{
			}
		}

		public class AxisFilter : java.lang.Object
		{
			public AxisFilter()
			{
			}

			public AxisFilter(object arg0, net.sf.saxon.pattern.NodeTest nodeTest1)
			{
			}
		}
	}
}
