/*
 * Records an ordered route of push actions and turns it into a Watch. getWatch starts from the
 * given parent feed, or from a DecomposingFeed over the receiver of the top context on the stack.
 * It walks the route from first to last, wrapping the current feed in the item or event feed built
 * by each action's maker. The first watch action turns the feed built so far into the returned
 * Watch; without one, a void watch is made. explain prints the route last to first.
 */
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.trace;
using net.sf.saxon.trans;

namespace com.weldelia.stream
{
    /// <summary>
    /// A copy of a pipeline, capable of feeding it from a current position
    /// </summary>
    public class Inversion
    {
        /// <summary>
        /// Codes matched against PushAction.pushMethod; getWatch skips an action whose code is none
        /// of these, and explain prints such a code as its number.
        /// </summary>
        private const int WATCH = 8;
        private const int ITEM_FEED = 16;
        private const int EVENT_FEED = 32;

        /// <summary>
        /// Entry 0 wraps the starting feed in getWatch, so earlier entries sit nearer the final
        /// output and later entries wrap around them.
        /// </summary>
        private java.util.List route = new java.util.ArrayList();

        public virtual void append(PushAction action)
        {
            route.add(action);
        }

        public virtual java.util.List getRoute()
        {
            return route;
        }

        private string getMethodName(int method)
        {
            switch (method)
            {
                case EVENT_FEED:
                    return "eventFeed";
                case ITEM_FEED:
                    return "itemFeed";
                case WATCH:
                    return "watch";
                default: return "" + method;
            }
        }

        /// <summary>
        /// Putting the action at index 0 makes getWatch apply it before every existing action,
        /// directly around the starting feed.
        /// </summary>
        public virtual void prepend(PushAction action)
        {
            route.add(0, action);
        }

        /// <summary>
        /// The new list holds the same PushAction references, so adding to the copy leaves this
        /// route unchanged, but editing an action's fields affects both.
        /// </summary>
        public virtual Inversion copy()
        {
            Inversion i = new Inversion();
            i.route.addAll(route);
            return i;
        }

        /// <summary>
        /// Make a Watch from the Inversion
        /// </summary>
        /// <param name="watchManager">manages the watches</param>
        /// <param name="parentFeed">the Feed to which the watch will pass information</param>
        /// <param name="contextStack">a stack of dynamic contexts</param>
        /// <returns>the Watch that will listen to the streaming environment</returns>
        public virtual Watch getWatch(WatchManager watchManager, Feed parentFeed, java.util.Stack contextStack)
        {
            // With no parent feed, items go to the receiver of the context on top of the stack;
            // Stack.peek throws if the stack is empty.
            Feed subsequentFeed = parentFeed != null ? parentFeed : new DecomposingFeed(((XPathContext)contextStack.peek()).getReceiver());
            java.util.List route = getRoute();
            java.util.Iterator iterator = route.iterator();
            while (iterator.hasNext())
            {
                PushAction action = (PushAction)iterator.next();
                int pushMethod = action.pushMethod;
                FeedMaker feedMaker = action.feedMaker;
                Expression expression = action.expression;
                // Example: route [item A, event B, watch C] gives A's item feed around the start
                // feed, B's event feed around that, and C's watch over B's feed.
                if (pushMethod == ITEM_FEED)
                {
                    if (feedMaker == null)
                    {
                        // Both feed kinds need a feed maker; a missing one is reported as error
                        // SXST0060 located at the action's expression.
                        XPathException err = new XPathException("Streaming is not possible for " + expression.getExpressionName() + " expression. (No feedMaker available for item feed)", "SXST0060");
                        err.setLocator((javax.xml.transform.SourceLocator)expression);
                        throw err;
                    }
                    subsequentFeed = feedMaker.makeItemFeed(watchManager, subsequentFeed, contextStack);
                }
                else if (pushMethod == EVENT_FEED)
                {
                    if (feedMaker == null)
                    {
                        XPathException err = new XPathException("Streaming is not possible for " + expression.getExpressionName() + " expression. (No feedMaker available for event feed)", "SXST0060");
                        err.setLocator((javax.xml.transform.SourceLocator)expression);
                        throw err;
                    }
                    subsequentFeed = feedMaker.makeEventFeed(watchManager, subsequentFeed, contextStack);
                }
                else if (pushMethod == WATCH)
                {
                    WatchMaker watchMaker = action.watchMaker;
                    if (watchMaker == null)
                    {
                        XPathException err = new XPathException("Streaming is not possible for " + expression.getExpressionName() +
                                " expression. (Internal error: watch action with no watch maker)", "SXST0060");
                        err.setLocator((javax.xml.transform.SourceLocator)expression);
                        throw err;
                    }
                    // Returning here means any actions after the first watch action are never
                    // used.
                    return watchMaker.makeWatch(watchManager, subsequentFeed, contextStack);
                }
            }
            // Reached when the route has no watch action; for an empty route the void watch
            // receives the starting feed unchanged.
            return VoidWatchMaker.getInstance().makeWatch(watchManager, subsequentFeed, contextStack);
        }

        /// <summary>
        /// Explain the contents, for diagnostics, typically using -explain
        /// </summary>
        /// <param name="out">the expression presenter through which the explanation goes</param>
        public virtual void explain(ExpressionPresenter @out)
        {
            @out.startElement("streamingRoute");
            // Walking backwards lists the last appended action first, reversing the order in which
            // getWatch applies them.
            for (int i = route.size() - 1; i >= 0; i--)
            {
                PushAction action = (PushAction)route.get(i);
                @out.startSubsidiaryElement("expression");
                @out.emitAttribute("name", action.expression != null ? action.expression.getExpressionName() : "*unknown*");
                @out.emitAttribute("method", getMethodName(action.pushMethod));
                @out.endSubsidiaryElement();
            }
            @out.endElement();
        }

        /// <summary>
        /// A step, in reverse order from parent to child, from the root of a streaming pipeline to the child expression
        /// </summary>
        public class PushAction
        {
            public Expression expression;
            public int streamingChildSequence;
            public StreamingAdjunct adjunct;
            public int pushMethod;
            public FeedMaker feedMaker;
            public WatchMaker watchMaker;
        }
    }
}
