/*
 * Iterates over the attributes of a streamed element, building a fresh FleetingNode for each
 * attribute from the element's AttributeCollection. One node of lookahead is kept in
 * nextAttribute: the constructor fills it, next returns it and calls advance to fetch the
 * following one, and hasNext checks it. A NameTest is resolved with a single fingerprint lookup
 * and yields at most one node. Any other test scans the indices from 0 to length and skips nodes
 * that do not match. A node that is not an element yields nothing.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.om;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;

namespace com.weldelia.stream.om
{
    [Implements(new string[] { "net.sf.saxon.tree.iter.LookaheadIterator" })]
    [Signature("Lnet/sf/saxon/tree/iter/AxisIteratorImpl;Lnet/sf/saxon/tree/iter/LookaheadIterator<Lnet/sf/saxon/om/NodeInfo;>;")]
    internal sealed class AttributeIterator : net.sf.saxon.tree.iter.AxisIteratorImpl, net.sf.saxon.om.SequenceIterator, net.sf.saxon.tree.iter.LookaheadIterator
    {
        private com.weldelia.stream.om.FleetingElementNode element;
        private net.sf.saxon.om.AttributeCollection attributes;
        private net.sf.saxon.pattern.NodeTest nodeTest;
        private com.weldelia.stream.om.FleetingNode nextAttribute;
        private int index;
        private int length;

        // Builds a new attribute node (kind 2) on each call, parented to the element. Iterating
        // twice therefore gives distinct node objects.
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 97, 102, 103, 103, 109, 109, 125 })]
        private static FleetingNode makeAttributeNode(FleetingElementNode parent, AttributeCollection atts, int i)
        {
            com.weldelia.stream.om.FleetingNode fleetingNode = new com.weldelia.stream.om.FleetingNode();
            fleetingNode.setParent(parent);
            fleetingNode.setNodeKind(2);
            fleetingNode.setNodeName(atts.getNodeName(i));
            fleetingNode.setTypeAnnotation(atts.getTypeAnnotation(i));
            fleetingNode.setStringValue(java.lang.CharSequence.Cast(atts.getValue(i)));
            return fleetingNode;
        }

        // Builds nodes from index onwards until one passes nodeTest, or sets nextAttribute to null
        // at the end. Example: length 3, and only index 2 matches. The nodes for indices 0 and 1
        // are built and rejected, index 2 is kept, and index becomes 3. The next call then sets
        // nextAttribute to null.
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            52, 110, 103, 129, 125, 110, 115
        })]
        private void advance()
        {
            do
            {
                if (this.index >= this.length)
                {
                    this.nextAttribute = null;
                    return;
                }
                this.nextAttribute = AttributeIterator.makeAttributeNode(this.element, this.attributes, this.index);
                this.index++;
            }
            while (!this.nodeTest.matches(this.nextAttribute));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
        {
            159, 177, 136, 135, 108, 103, 103, 135, 104, 103,
            146, 105, 137, 115, 103, 167, 98, 103, 108, 232,
            69, 103, 103, 135
        })]
        public AttributeIterator(com.weldelia.stream.om.FleetingElementNode element, net.sf.saxon.om.AttributeCollection attributes, net.sf.saxon.pattern.NodeTest nodeTest)
        {
            this.nodeTest = nodeTest;
            if (element.getNodeKind() == 1)
            {
                this.element = element;
                this.attributes = attributes;
                this.index = 0;
                    
                if (nodeTest is net.sf.saxon.pattern.NameTest)
                {
                    net.sf.saxon.pattern.NameTest nameTest = (net.sf.saxon.pattern.NameTest)nodeTest;
                    // A negative result means no attribute has that fingerprint.
                    int i = attributes.getIndexByFingerprint(nameTest.getFingerprint());
                    this.index = i;
                    if (i < 0)
                    {
                        this.nextAttribute = null;
                    }
                    else
                    {
                        this.nextAttribute = AttributeIterator.makeAttributeNode(element, attributes, this.index);
                        // Setting index and length to 0 makes the advance that follows the first
                        // next set nextAttribute to null, so a name test yields at most one node.
                        this.index = 0;
                        this.length = 0;
                    }
                }
                else
                {
                    this.index = 0;
                    // The length is set before advance, which reads it as the upper bound of the
                    // scan.
                    length = attributes.getLength();
                    advance();
                    return;
                }
            }
            else
            {
                // Kind 1 is an element. For any other kind the iterator starts empty, and
                // attributes is left unset.
                this.element = element;
                this.nextAttribute = null;
                this.index = 0;
                this.length = 0;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(121)]
        public override net.sf.saxon.tree.iter.AxisIterator getAnother()
        {
            // Restarts from the beginning with the same element, attributes and test, independent
            // of this iterator's position.
            return new AttributeIterator(this.element, this.attributes, this.nodeTest);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[]
    {
        34, 104, 103, 103, 130, 108, 110, 102
    })]
        public override net.sf.saxon.om.NodeInfo next()
        {
            // Once the lookahead is empty, the iterator clears the current node and sets the
            // position to -1 on every later call.
            if (this.nextAttribute == null)
            {
                this._current = null;
                this.position = -1;
                return null;
            }
            this._current = this.nextAttribute;
            // The position counts the nodes returned so far. advance runs after the current node
            // is taken, so hasNext reflects the node after it.
            this.position++;
            this.advance();
            return (NodeInfo)this._current;
        }

        public bool hasNext()
        {
            return this.nextAttribute != null;
        }

        // Reports the lookahead property (4), which hasNext supports by checking the prefetched
        // node.
        public override int getProperties()
        {
            return 4;
        }
    }
}
