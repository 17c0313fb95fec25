/*
 * Turns a stream of items into the atomic values of simple content. Items that are already fully
 * available go through processGroundedItem. For a streamed element or document node,
 * makePendingItem creates a PendingContent that collects the node's text through a
 * StringValueGatherer. deliver then stores that text as the node's string value and atomizes the
 * node, and rollback clears the collected text.
 */
namespace com.weldelia.ee.stream.feed{
    using System;
    using com.weldelia.ee.stream.om;
    using net.sf.saxon.expr.instruct;
    using net.sf.saxon.om;
    using net.sf.saxon.tree.util;
    using net.sf.saxon.trans;
    using net.sf.saxon.value;
    using ItemType = net.sf.saxon.type.ItemType;

    public class SimpleContentFeed : AbsorptionFeed
    {
        /// <summary>
        /// No context is passed to the base feed, only the result.
        /// </summary>
        public SimpleContentFeed(Feed result) : base(result, null)
        {
        }
    
        protected internal override AbsorptionFeed.PendingItem makePendingItem(int sequenceNr, FleetingParentNode node)
        {
            return new SimpleContentFeed.PendingContent(sequenceNr, node);
        }
    
        protected internal override Sequence processGroundedItem(Item item)
        {
            if (item is NodeInfo && ((NodeInfo) item).getNodeKind() == net.sf.saxon.type.Type.TEXT)
            {
                // A zero-length text node gives an empty sequence, so it adds no item rather than
                // an empty value.
                if(item.getStringValueCS().length() == 0)
                {
                    return EmptySequence.getInstance();
                }
                else
                {
                    return item.atomize();
                }
            }
            else if (item is AtomicValue)
            {
                return item;
            }
            else if (item is NodeInfo)
            {
                return item.atomize();
            }
            else
            {
                // Any item that is neither a node nor an atomic value is a type error FOTY0013,
                // thrown with the expression's location.
                XPathException err = new XPathException("Cannot atomize item of type " + net.sf.saxon.type.Type.displayTypeName(item), "FOTY0013", this.getExpression().getLocation());
                err.setIsTypeError(true);
                throw err;
            }
        }
        internal class PendingContent : PendingItem
        {
            public FastStringBuffer buffer;
            public FleetingParentNode node;        

            public PendingContent(int sequenceNr, FleetingParentNode node) : base((sequenceNr))
            {
                this.buffer = new FastStringBuffer(100);
                this.node = node;
            }
        
            public override net.sf.saxon.@event.Receiver getGatherer()
            {
                return new StringValueGatherer(buffer);
            }
        
            public override Sequence deliver()
            {
                // Any node that is not a FleetingElementNode is cast to FleetingDocumentNode, so
                // only these two kinds may be passed to makePendingItem.
                if (node is FleetingElementNode)
                {
                    FleetingElementNode e = (FleetingElementNode) node;
                    e.setStringValue(buffer);
                    return e.atomize();
                }
                else
                {
                    FleetingDocumentNode d = (FleetingDocumentNode) node;
                    d.setStringValue(buffer);
                    return d.atomize();
                }
            }
        
            public override void rollback()
            {
                // Setting the length to zero discards the text gathered so far. It keeps the same
                // buffer that receivers from getGatherer write into.
                buffer.setLength(0);
            }
        }
    }
}
