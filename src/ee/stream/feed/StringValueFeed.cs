/*
 * Reduces each item to its string value. Grounded items are converted directly. A streamed parent
 * node gets a PendingStringValue whose gatherer appends the node's text into a buffer, and deliver
 * turns that buffer into a StringValue. close passes the close on to the result feed only if this
 * feed has not failed.
 */
namespace com.weldelia.ee.stream.feed
{
    #region Imports

    using FastStringBuffer = net.sf.saxon.tree.util.FastStringBuffer;
    using Item = net.sf.saxon.om.Item;
    using Receiver = net.sf.saxon.@event.Receiver;
    using Sequence = net.sf.saxon.om.Sequence;
    using StringValue = net.sf.saxon.value.StringValue;
    using XPathContext = net.sf.saxon.expr.XPathContext;
    using XPathException = net.sf.saxon.trans.XPathException;

    #endregion

    public class StringValueFeed : AbsorptionFeed
    {

        public StringValueFeed(Feed result, XPathContext context)
            : base(result, context)
        {
        }

        protected internal override AbsorptionFeed.PendingItem makePendingItem(int sequenceNr, com.weldelia.ee.stream.om.FleetingParentNode node)
        {
            // The pending item is numbered by how many values are already waiting for output, not
            // by the sequenceNr argument.
            return new PendingStringValue(this, valuesReadyToBeOutput.size(), node);
        }

        /// <exception cref="XPathException"/>
        protected internal override Sequence processGroundedItem(Item item)
        {
            return StringValue.makeStringValue(item.getStringValueCS());
        }

        /// <exception cref="XPathException"/>
        public override void close()
        {
            // After a failure the result feed is left unclosed.
            if (!hasFailed())
            {
                getResult().close();
            }
        }


        internal class PendingStringValue : AbsorptionFeed.PendingItem
        {
            public FastStringBuffer buffer;

            public com.weldelia.ee.stream.om.FleetingParentNode node;


            public PendingStringValue(StringValueFeed feed, int sequenceNr, com.weldelia.ee.stream.om.FleetingParentNode node)
                : base(sequenceNr)
            {
                // The initial capacity is 100 characters.
                buffer = new FastStringBuffer(100);
                this.node = node;
            }

            public override Receiver getGatherer()
            {
                return new StringValueGatherer(buffer);
            }

            /// <exception cref="XPathException"/>
            public override Sequence deliver()
            {
                // The whole gathered text becomes one StringValue; if nothing was gathered, it is
                // zero-length.
                return StringValue.makeStringValue(global::java.lang.CharSequence.Cast(buffer));
            }

            public override void rollback()
            {
                // Setting the length to zero drops any text gathered so far, so it is never
                // delivered.
                buffer.setLength(0);
            }
        }
    }
}
