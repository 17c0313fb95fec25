/*
 * Streams the value argument (argument 1) of map-entry(). The feed buffers every streamed item in
 * a list and, when the stream closes, evaluates the key (argument 0) and emits one single-entry
 * map holding the key and the buffered sequence. getFeedMaker routes argument 1 to this class and
 * every other argument to the default feed maker.
 */
using System.Collections.Generic;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using Feed = com.weldelia.ee.stream.feed.Feed;

namespace com.weldelia.ee.stream.adjunct
{
    /// <summary>
    /// Static and evaluation methods for the map-entry() function
    /// </summary>
    public class MapEntryAdjunct : StreamingAdjunct,FeedMaker
    {
        public MapEntryAdjunct()
        {
        }

        internal sealed class MapEntryFeed : ItemFeed
        {
            public MapEntryFeed(MapEntryAdjunct paramfdc, net.sf.saxon.expr.Expression paramExpression, Feed paramFeed,
                XPathContext paramXPathContext)
                : base(paramExpression, paramFeed, paramXPathContext)
            {
                this.ego = paramfdc;
            }

            public override void open(Terminator parentTerminator)
            {
                base.open(parentTerminator);
                // A fresh list on each open, so a reopened feed starts with no items.
                this.value = new java.util.ArrayList();
            }

            public override void processItem(Item item)
            {
                this.value.add(item);
            }

            public override void close()
            {
                // The key is evaluated only at close, after all value items are buffered, and is
                // cast to an atomic value. With no streamed items the value is an empty sequence.
                var key = (AtomicValue)((FunctionCall)this.getExpression()).getArg(0).evaluateItem(this.getContext());
                GroundedValue value = SequenceExtent.makeSequenceExtent(this.value);
                HashTrieMap map = HashTrieMap.singleton(key, value, this.getContext());
                // Exactly one map item is sent downstream, then the result is closed.
                base.getResult().processItem(map);
                base.getResult().close();

            }

            internal MapEntryAdjunct ego;
            internal java.util.List value;
        }

        public override FeedMaker getFeedMaker(int arg)
        {
            // Only argument 1 is handled by this class's own feed; for example, argument 0 goes to
            // the default feed maker.
            var option = arg == 1 ? this : getDefaultFeedMaker(arg);

            return option;
        }

        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            return new MapEntryAdjunct.MapEntryFeed(this, this.getExpression(), @out, context);
        }
    }
}
