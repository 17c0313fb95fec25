/*
 * Computes the typed value of streamed items. Grounded atomic values pass through unchanged, while
 * nodes and arrays are atomized. For a streamed node, PendingTypedValue collects its text through
 * a StringValueGatherer, and deliver sets that text as the node's string value before atomizing
 * it. rollback empties the buffer.
 */
namespace com.weldelia.ee.stream.feed{
    using System;
    using com.weldelia.ee.stream.om;
    using net.sf.saxon.expr;
    using net.sf.saxon.om;
    using net.sf.saxon.tree.util;
    using net.sf.saxon.trans;
    using net.sf.saxon.value;
    using ItemType = net.sf.saxon.type.ItemType;

    public class TypedValueFeed : AbsorptionFeed
    {
        /// <summary>
        /// Unlike SimpleContentFeed, this feed keeps a context and does not drop zero-length text
        /// nodes.
        /// </summary>
        public TypedValueFeed(Feed result, XPathContext context) : base(result, context)
        {
        }
    
        protected internal override AbsorptionFeed.PendingItem makePendingItem(int sequenceNr, FleetingParentNode node)
        {
            return new TypedValueFeed.PendingTypedValue(sequenceNr, node);
        }
    
        protected internal override Sequence processGroundedItem(Item item)
        {
            if (item is AtomicValue)
            {
                return item;
            }
            else if (item is NodeInfo)
            {
                return item.atomize();
            }
            else if (item is net.sf.saxon.ma.arrays.ArrayItem)
            {
                return item.atomize();
            }
            else
            {
                // Any other item raises FOTY0013 through dynamicError rather than a thrown
                // exception, with no location, and null is returned in place of a sequence.
                this.dynamicError(new XPathException("Cannot atomize item of type " + net.sf.saxon.type.Type.displayTypeName(item), "FOTY0013"));
                return null;
            }
        }
        internal class PendingTypedValue : PendingItem
        {
            public FastStringBuffer buffer;
            public FleetingParentNode node;
        
            public PendingTypedValue(int sequenceNr, FleetingParentNode node) : base((sequenceNr))
            {
                this.buffer = new FastStringBuffer(100);
                this.node = node;
            }
        
            public override net.sf.saxon.@event.Receiver getGatherer()
            {
                return new StringValueGatherer(this.buffer);
            }
        
            public override Sequence deliver()
            {
                // Applies to any FleetingParentNode, with no split between element and document
                // kinds.
                node.setStringValue(buffer);
                return node.atomize();
            }
        
            public override void rollback()
            {
                this.buffer.setLength(0);
            }
        }
    }
}
