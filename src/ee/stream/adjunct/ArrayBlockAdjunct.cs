/*
 * Streaming support for a square array constructor. Before building a watch or an item feed, the
 * index of the consuming argument is looked up with StreamingAdjunct.findConsumingArg, passing the
 * value stored so far, and the result is stored in the adjunct. The item feed collects every item
 * it is given into a list, in arrival order.
 */
using net.sf.saxon.expr;
using net.sf.saxon.ma.arrays;
using net.sf.saxon.om;

using com.weldelia.ee.stream.watch;
using com.weldelia.ee.stream.feed;

namespace com.weldelia.ee.stream.adjunct {
    public class ArrayBlockAdjunct : TransmissionAdjunct, FeedMaker {
        private int consumingArg;

        public ArrayBlockAdjunct() {
            // -1 is the value handed to findConsumingArg before any lookup has stored a result.
            consumingArg = -1;
        }

        public override WatchMaker getWatchMaker(bool forGrouping) {
            consumingArg = StreamingAdjunct.findConsumingArg(getExpression(), consumingArg);
            return base.getWatchMaker(forGrouping);
        }

        public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context) {
            // The lookup is repeated here, so the feed gets an index even if getWatchMaker was
            // never called.
            consumingArg = StreamingAdjunct.findConsumingArg(getExpression(), consumingArg);
            // The cast throws InvalidCastException if the adjunct's expression is not a
            // SquareArrayConstructor.
            return new SquareArrayFeed((SquareArrayConstructor) getExpression(), consumingArg, @out, context);
        }

        internal class SquareArrayFeed : ItemFeed {
            internal int consumingArg;
            internal java.util.List members;
            internal java.util.List consumingMember;

            public SquareArrayFeed(SquareArrayConstructor expression, int consumingArg, Feed result, XPathContext context)
                : base(expression, result, context) {
                consumingMember = new java.util.ArrayList();
                this.consumingArg = consumingArg;
            }

            public override void processItem(Item item) {
                // Items are appended as they arrive, with no grouping or conversion.
                consumingMember.add(item);
            }

            /// <summary>
            /// Adapts a java.util.List to ItemConsumer by appending each accepted item to the list
            /// reference given at construction.
            /// </summary>
            internal sealed class ListAppender : ItemConsumer {
                private readonly java.util.List list;

                internal ListAppender(java.util.List list) {
                    this.list = list;
                }

                public void accept(Item item) {
                    list.add(item);
                }
            }
        }
    }
}
