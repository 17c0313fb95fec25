/*
 * Supplies one feed maker per adjunct kind, each built from its adjunct and expression and each
 * producing a new feed on every makeItemFeed or makeEventFeed call. A maker hands the feed the
 * expression, the result feed it writes into, and the context stack; the feed then receives items
 * through append and passes what it keeps on to that result. The document and element instruction
 * makers yield complex-node event feeds, while the rest yield item feeds. Two feeds are defined
 * here: one passes each item straight through, the other keeps only the first item until it is
 * closed.
 */
using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using ikvm.@internal;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using javax.xml.transform;
using javax.xml.validation;
namespace com.weldelia.stream.adjunct{
	internal sealed partial class CopyOfItemFeed : com.weldelia.stream.feed.ItemFeed{
		/// <summary>
		/// Keeps a reference to its maker; the expression, result and context stack go to the
		/// ItemFeed base.
		/// </summary>
		internal CopyOfItemFeed(CopyOfItemFeedMaker maker, net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expression, result, contextStack){
			this.maker = maker;
		}
		/// <summary>
		/// Forwards every item unchanged to the result feed as soon as it arrives, so copy-of
		/// passes its input through item by item.
		/// </summary>
		public override void append(net.sf.saxon.om.Item item){
			this.getResult().append(item);
		}
	}
	internal sealed partial class CopyOfItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		/// <summary>
		/// Passes itself to the new feed so the feed holds a link back to its maker.
		/// </summary>
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new CopyOfItemFeed(this, this.expression, result, contextStack);
		}
		internal CopyOfItemFeedMaker(CopyOfAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class CountItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		/// <summary>
		/// Returns a new CountFeed on each call; the maker keeps only the adjunct and expression.
		/// </summary>
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new CountFeed(this.expression, result, contextStack);
		}
		internal CountItemFeedMaker(CountAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class DistinctValuesItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new DistinctValuesFeed(this.expression, result, contextStack);
		}
		internal DistinctValuesItemFeedMaker(DistinctValuesAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class DocumentInstrEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker{
		/// <summary>
		/// Document construction uses the same complex-node event feed as element construction and
		/// copy.
		/// </summary>
		public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new ComplexNodeEventFeed(this.expression, result, contextStack);
		}
		internal DocumentInstrEventFeedMaker(DocumentInstrAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class ElementInstrEventFeedMaker : com.weldelia.stream.feed.EventFeedMaker{
		public override Feed makeEventFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new ComplexNodeEventFeed(this.expression, result, contextStack);
		}
		internal ElementInstrEventFeedMaker(ElementInstrAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class EmptyTextNodeRemoverItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new EmptyTextNodeRemoverFeed(this.expression, result, contextStack);
		}
		internal EmptyTextNodeRemoverItemFeedMaker(EmptyTextNodeRemoverAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class FilterExpressionItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		/// <summary>
		/// Filtering is delegated wholly to FilterExpressionFeed over the stored expression.
		/// </summary>
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new FilterExpressionFeed(this.expression, result, contextStack);
		}
		internal FilterExpressionItemFeedMaker(FilterExpressionAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class FirstItemFeed : com.weldelia.stream.feed.ItemFeed{
		internal FirstItemFeed(FirstItemFeedMaker maker, net.sf.saxon.expr.Expression expression, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expression, result, contextStack){
			this.maker = maker;
			// Zero means no item has arrived since construction or the last close.
			this.position = 0;
		}
		public override void append(net.sf.saxon.om.Item item){
			// Reads the count before bumping it, so only the first append sees zero: for items a,
			// b, c, previous is 0, 1, 2 and only a reaches the result.
			int previous = this.position;
			this.position = previous + 1;
			if(previous == 0)
				this.getResult().append(item);
		}
		/// <summary>
		/// Runs the base close first, then resets the counter so a reused feed forwards the first
		/// item of its next run again.
		/// </summary>
		public override void close(){
			base.close();
			this.position = 0;
		}
	}
	internal sealed partial class FirstItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new FirstItemFeed(this, this.expression, result, contextStack);
		}
		/// <summary>
		/// Takes a FirstItemExpression specifically, unlike the other makers here, which accept any
		/// Expression.
		/// </summary>
		internal FirstItemFeedMaker(FirstItemExpressionAdjunct adjunct, net.sf.saxon.expr.FirstItemExpression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
	internal sealed partial class ForEachItemFeedMaker : com.weldelia.stream.feed.ItemFeedMaker{
		/// <summary>
		/// Builds a ForEachFeed over the stored expression, writing into the given result.
		/// </summary>
		public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack){
			return new ForEachFeed(this.expression, result, contextStack);
		}
		internal ForEachItemFeedMaker(ForEachAdjunct adjunct, net.sf.saxon.expr.Expression expression){
			this.adjunct = adjunct;
			this.expression = expression;
		}
	}
}
