/*
 * Supplies streaming feeds for a next-iteration expression: getFeedMaker wraps this adjunct and an
 * int in a maker, and each makeItemFeed call builds a NextIterationFeed from the adjunct's
 * expression, the downstream user feed, the context and that int.
 */
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;

namespace com.weldelia.ee.stream.adjunct
{
    public class NextIterationAdjunct : StreamingAdjunct
    {
        /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
        public override FeedMaker getFeedMaker(int arg)
        {
            return new NextIterationFeedMaker(this, arg);
        }

        internal sealed class NextIterationFeedMaker : java.lang.Object, FeedMaker
        {
            /// <summary>
            /// Passed unchanged to every feed this maker creates.
            /// </summary>
            internal int arg;

            internal NextIterationAdjunct enclosing;

            /// <exception cref="net.sf.saxon.trans.XPathException"></exception>
            public Feed makeItemFeed(WatchManager manager, Feed user, XPathContext context)
            {
                // The expression is read from the adjunct each time a feed is made, not when the
                // maker is built.
                return new NextIterationFeed(enclosing.getExpression(), user, context, arg);
            }

            internal NextIterationFeedMaker(NextIterationAdjunct _enclosing, int arg)
            {
                {
                    this.enclosing = _enclosing;
                    this.arg = arg;
                }
            }

        }

    }
}
