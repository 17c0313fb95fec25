/*
 * Builds an ItemMappingFeed for an item-checking expression and sets it up with the checker's own
 * mapping function.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{
    internal sealed class ItemCheckerFeedMaker : ItemFeedMaker
    {
        private readonly ItemCheckerAdjunct adjunct;
        private readonly Expression expression;

        internal ItemCheckerFeedMaker(ItemCheckerAdjunct adjunct, Expression expression)
        {
            this.adjunct = adjunct;
            this.expression = expression;
        }

        public override Feed makeItemFeed(WatchManager watchManager, Feed output, Stack context)
        {
            // The expression must be an ItemChecker and the stack's top must be an XPathContext,
            // or a cast fails; the mapping function is bound to that top context.
            ItemMappingFunction miffy = ((ItemChecker)expression).getMappingFunction((XPathContext)context.peek());
            ItemMappingFeed imf = new ItemMappingFeed(expression, output, context);
            imf.setItemMappingFunction(miffy);
            return imf;
        }
    }
}
