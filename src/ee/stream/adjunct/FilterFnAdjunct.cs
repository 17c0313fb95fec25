/*
 * Streams fn:filter by building, for the FilteringAdjunct machinery, a FunctionFilter from the
 * call's second argument.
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
    public class FilterFnAdjunct : FilteringAdjunct
    {

        public FilterFnAdjunct() { }

        public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
        {
            // Argument 1 is evaluated once, when the filter is made rather than for each item, and
            // is cast to Function. The one-slot argument array is handed to the filter along with
            // it.
            Function function = (Function)((SystemFunctionCall)getExpression()).getArg(1).evaluateItem(context);
            Sequence[] filterargs = new Sequence[1];
            return new FunctionFilter(this, filterargs, function, context);
        }
    }

}
