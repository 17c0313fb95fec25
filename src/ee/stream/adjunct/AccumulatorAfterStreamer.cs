/*
 * Streams an expression whose result is produced only once a selected parent node ends. Items
 * delivered while the node is open are dropped. At its end, the whole expression is evaluated in
 * the feed's context and each result item is passed on. getWatchMaker supplies an inspection watch
 * built over a context item expression, and makeItemFeed supplies the feed that does this deferred
 * evaluation.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using java.io;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.accum;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;


namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class AccumulatorAfterStreamer : InspectionAdjunct, FeedMaker
	{
		internal class AccumulatorAfterFeed : ItemFeed
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal AccumulatorAfterStreamer adjunct;

			[LineNumberTable(27)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal AccumulatorAfterFeed(AccumulatorAfterStreamer adjunct, Expression expression, Feed result, XPathContext context)
				: base(expression, result, context)
			{
				this.adjunct = adjunct;
			}

			/// <summary>
			/// Each incoming item is discarded; this feed writes output only from
			/// endSelectedParentNode.
			/// </summary>
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			public override void processItem(Item item)
			{
			}

			[LineNumberTable(new byte[] { 159, 191, 126 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void endSelectedParentNode(Location location)
			{
				// Runs the expression once per selected parent node, after that node's items have
				// been delivered, and forwards every item of the result to the downstream feed in
				// order.
				ItemFeed.processItems(this.getExpression().iterate(this.getContext()), this.getResult());
			}
		}

		[LineNumberTable(19)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AccumulatorAfterStreamer()
		{
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[LineNumberTable(22)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			// The inspection watch is built over a new context item expression rather than over
			// one of the expression's operands.
			return this.getInspectionWatchMaker(this.getExpression(), new ContextItemExpression(), forGrouping);
		}

		[LineNumberTable(27)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new AccumulatorAfterStreamer.AccumulatorAfterFeed(this, this.getExpression(), @out, context);
		}
	}
}
