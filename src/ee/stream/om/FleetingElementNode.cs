/*
 * Represents an element in a streamed tree, holding the attributes and locally declared namespaces
 * that callers set on it. Attribute lookups and the attribute axis read that collection directly,
 * so setAttributes must be called before any of them are used. The namespace axis is built by
 * NamespaceNode, and all other axes are handled by the parent-node base class. Copying is refused.
 */
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;

namespace com.weldelia.ee.stream.om
{
    public class FleetingElementNode : FleetingParentNode
    {

        private NamespaceBinding[] localNamespaces = null;
        private AttributeCollection attributes = null;


        public virtual AttributeCollection getAttributes()
        {
            return attributes;
        }


        /// <summary>
        /// The buffer argument is ignored, and the stored array is returned as is, which is null
        /// until setLocalNamespaces has been called.
        /// </summary>
        public override NamespaceBinding[] getDeclaredNamespaces(NamespaceBinding[] buffer)
        {
            return localNamespaces;
        }

        /**
        * Create an element node
        *
        * @param name the element name
        * @param type the element's type annotation
        */

        public FleetingElementNode(NodeName name, SchemaType type)
        {

            setNodeKind(Type.ELEMENT);
            setNodeName(name);
            setTypeAnnotation(type);
        }

        public virtual int getAttributeIndex(string uri, string local)
        {
            return attributes.getIndex(uri, local);
        }

        public virtual int getNamespaceNodeIndex(string prefix)
        {
            int i = 0;
            // The index is the node's position in the order the namespace axis yields nodes, so it
            // stays consistent only while that order does.
            AxisIterator namespaceNodes = iterateAxis(AxisInfo.NAMESPACE);
            while (true)
            {
                NodeInfo node = namespaceNodes.next();
                if (node == null)
                {
                    break;
                }
                // The count is incremented after the match is tested, so the first namespace node
                // gives 0, as the first attribute does. A prefix that is not found gives -1.
                // The comparison is by local part, which for a namespace node is its prefix; the
                // default namespace matches the empty string.
                if (node.getLocalPart().Equals(prefix))
                {
                    return i;
                }
                i++;
            }
            return -1;
        }

        public virtual void setLocalNamespaces(NamespaceBinding[] namespaces)
        {
            this.localNamespaces = namespaces;
        }

        public virtual void setAttributes(AttributeCollection attributes)
        {
            this.attributes = attributes;
        }

        public override void copy(Receiver @out, int copyOptions, Location locationId)
        {
            // Err.wrap formats the display name as an element name, so the error message names the
            // element that could not be copied.
            throw new java.lang.UnsupportedOperationException(
                    "copy() is not supported for streamed " + Err.wrap(getDisplayName(), Err.ELEMENT) + " element node");
        }

        public override AxisIterator iterateAxis(byte axisNumber, NodeTest nodeTest)
        {
            switch (axisNumber)
            {
                case AxisInfo.ATTRIBUTE:
                    // When the collection is empty, the shared empty iterator is returned and no
                    // AttributeIterator is built.
                    if (attributes.getLength() == 0)
                    {
                        return EmptyIterator.OfNodes.THE_INSTANCE;
                    }
                    else
                    {
                        return new AttributeIterator(this, attributes, nodeTest);
                    }

                case AxisInfo.NAMESPACE:
                    return NamespaceNode.makeIterator(this, nodeTest);

                default:
                    // Axes other than attribute and namespace, such as child or parent, go to the
                    // base class unchanged, with the same node test.
                    return base.iterateAxis(axisNumber, nodeTest);

            }
        }

        public override string getAttributeValue(string uri, string local)
        {
            return attributes.getValue(uri, local);
        }
    }
}
