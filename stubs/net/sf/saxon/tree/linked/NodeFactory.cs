// Stand-in for the base engine's NodeFactory: makes the element and text nodes of a linked tree as the
// tree builder asks.
namespace net.sf.saxon.tree.linked
{
	public interface NodeFactory
	{
		net.sf.saxon.tree.linked.ElementImpl makeElementNode(net.sf.saxon.om.NodeInfo parent, net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType elemType, bool isNilled, net.sf.saxon.tree.util.AttributeCollectionImpl attlist, net.sf.saxon.om.NamespaceBinding[] namespaces, int namespacesUsed, net.sf.saxon.@event.PipelineConfiguration pipe, net.sf.saxon.expr.parser.Location locationId, int sequence);

		net.sf.saxon.tree.linked.TextImpl makeTextNode(net.sf.saxon.om.NodeInfo parent, global::java.lang.CharSequence content);
	}
}
