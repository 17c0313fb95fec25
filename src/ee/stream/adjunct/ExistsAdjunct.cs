/*
 * Supplies the streaming feed for fn:exists as an inspection adjunct, building an ExistsFeed over
 * the function call expression.
 */
using ikvm;
using ikvm.@internal;

using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using java.lang;
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.sort;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.tree;
using net.sf.saxon.tree.iter;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
    public class ExistsAdjunct : InspectionAdjunct, FeedMaker
    {

        public ExistsAdjunct() { }

        /// <summary>
        /// Creates a new ExistsFeed for each request, passing this adjunct, the call and the
        /// downstream feed.
        /// </summary>
        public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
        {
            return new ExistsFeed(this, getExpression(), @out, context);
        }
    }

}
