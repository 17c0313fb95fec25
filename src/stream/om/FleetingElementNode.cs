/*
 * Element node for streaming that holds its declared namespaces and its attributes, both supplied
 * through setters. The attribute axis (2) is served by an AttributeIterator over the stored
 * collection, and the namespace axis (8) by Saxon's NamespaceNode. All other axes are passed to
 * the parent class. copy always throws UnsupportedOperationException.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.om;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;

namespace com.weldelia.stream.om
{
    [Implements(new string[] { "net.sf.saxon.om.FingerprintedNode" })]
    public class FleetingElementNode : com.weldelia.stream.om.FleetingParentNode, net.sf.saxon.om.FingerprintedNode
    {
        // Returned as is by getDeclaredNamespaces, which ignores its buffer argument. It is null
        // if the setter was never called.
        private NamespaceBinding[] localNamespaces;
        // Must be set before any attribute lookup, because both getAttributeValue overloads and
        // the attribute axis use it directly.
        private AttributeCollection attributes;

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(16)]
        public FleetingElementNode() { }

        public virtual void setLocalNamespaces(NamespaceBinding[] namespaces)
        {
            this.localNamespaces = namespaces;
        }

        public virtual void setAttributes(AttributeCollection attributes)
        {
            this.attributes = attributes;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [LineNumberTable(45)]
        public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, int locationId)
        {
            string msg = "copy() is not supported for element nodes in streaming mode";
            // Always throws, for every receiver and option, so callers cannot copy this node.
            throw new java.lang.UnsupportedOperationException(msg);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 126, 100, 146, 176, 170 })]
        public override net.sf.saxon.tree.iter.AxisIterator iterateAxis(byte axisNumber, net.sf.saxon.pattern.NodeTest nodeTest)
        {
            int num = (int)axisNumber;
            int num2 = num;
            switch (num2)
            {
            case 2:
                // Each call builds a new iterator, which in turn builds new attribute nodes, so
                // nodes from separate calls are not the same objects.
                return new AttributeIterator(this, this.attributes, nodeTest);
            case 8:
                return net.sf.saxon.tree.NamespaceNode.makeIterator(this, nodeTest);
            default:
                // The axis number is passed back unchanged as a byte.
                return base.iterateAxis((byte)num, nodeTest);
            }
        }

        public override NamespaceBinding[] getDeclaredNamespaces(NamespaceBinding[] buffer)
        {
            return this.localNamespaces;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(114)]
        public override string getAttributeValue(string uri, string local)
        {
            return this.attributes.getValue(uri, local);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(124)]
        public virtual string getAttributeValue(int fp)
        {
            // Looks the value up by name fingerprint, instead of the URI and local-name pair used
            // by the overload above.
            return this.attributes.getValueByFingerprint(fp);
        }
    }
}
