/*
 * Streams fn:remove as a filter that drops the item at the position given by the second argument.
 */
using System;
using com.weldelia.ee.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct
{
	public class RemoveAdjunct : FilteringAdjunct, FeedMaker
	{
			
		public RemoveAdjunct() : base()
		{
		}
		
		public override  FilteringFeed.Filter makeFilter(net.sf.saxon.expr.XPathContext context, Feed @out)
		{
			SystemFunctionCall sfc = (SystemFunctionCall) getExpression();
			Expression exp2 = sfc.getArg(1);
			// The position is evaluated once, when the filter is made, and read as an integer.
			Item positionItem = exp2.evaluateItem(context);
			int removing = (int) ((IntegerValue) positionItem).longValue();
			return new RemoveFilter(removing);
		}
		
		public override  FeedMaker getFeedMaker(int arg)
		{
			// Only the first argument, the sequence, is streamed through this filter; other
			// arguments use the default feed maker.
			return arg == 0 ? (FeedMaker) this : getDefaultFeedMaker(arg);
		}
		
		internal sealed class RemoveFilter : java.lang.Object, FilteringFeed.Filter
		{
			private int removeIndex;
			
			public RemoveFilter(int remove)
			{
				removeIndex = remove;
			}
			
			public  int matches(Item item, int posn)
			{
				// Example: with removeIndex 2, the item at posn 2 gets 0 and every other item gets
				// 1.
				return (posn != removeIndex?(1):(0));
			}
		}
	}
}
