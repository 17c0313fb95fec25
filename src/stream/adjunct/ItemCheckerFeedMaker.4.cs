/*
 * Turns an ItemChecker expression into a feed: the expression yields a mapping function bound to
 * the context on top of the stack, and an ItemMappingFeed applies it to items from the parent
 * feed.
 */
using net.sf.saxon;
using net.sf.saxon.expr;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class ItemCheckerFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		private readonly ItemCheckerAdjunct adjunct;
		private readonly Expression exp;

		internal ItemCheckerFeedMaker(ItemCheckerAdjunct adjunct, Expression exp)
		{
			this.adjunct = adjunct;
			this.exp = exp;
		}

		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			// Both casts throw unless exp is an ItemChecker and the top of the stack is an
			// XPathContext; peek leaves the stack as it was.
			net.sf.saxon.expr.ItemMappingFunction itemMappingFunction = ((net.sf.saxon.expr.ItemChecker)exp).getMappingFunction((net.sf.saxon.expr.XPathContext)stack.peek());
			com.weldelia.stream.feed.ItemMappingFeed feed = new com.weldelia.stream.feed.ItemMappingFeed(exp, parentFeed, stack);
			feed.setItemMappingFunction(itemMappingFunction);
			return feed;
		}
	}
}
