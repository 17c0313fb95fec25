// Stand-in for the base engine's MutableNodeInfo: a node that updates change in place (the nodes of
// the linked tree are such nodes).
namespace net.sf.saxon.om
{
	public interface MutableNodeInfo : net.sf.saxon.om.NodeInfo
	{
		void addAttribute(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SimpleType simpleType1, global::java.lang.CharSequence charSequence2, int arg3);

		void delete();

		void insertChildren(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1, bool arg2);

		void insertSiblings(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1, bool arg2);

		bool isDeleted();

		net.sf.saxon.@event.Builder newBuilder();

		void removeAttribute(net.sf.saxon.om.NodeInfo nodeInfo0);

		void removeTypeAnnotation();

		void rename(net.sf.saxon.om.NodeName nodeName0);

		void replace(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1);

		void replaceStringValue(global::java.lang.CharSequence charSequence0);

		void setTypeAnnotation(object arg0);
	}
}
