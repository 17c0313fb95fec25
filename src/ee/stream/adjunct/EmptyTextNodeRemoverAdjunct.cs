/*
 * Removes zero-length text nodes from a streamed result, and offers two ways to do it. The watch
 * route applies only when the expression consumes its input and its base expression converts to a
 * streaming pattern. In that case a Trigger on the pattern feeds a SimpleContentFeed wrapped
 * around the output. The item-feed route drops every text item whose string value is empty and
 * forwards all other items, and the start and end of selected parent nodes, to the downstream feed
 * unchanged.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class EmptyTextNodeRemoverAdjunct : StreamingAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		[LineNumberTable(new byte[] { 159, 172, 108, 109, 103, 110, 99, 234, 73, 130 }), MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			// The cast assumes the adjunct's expression is an EmptyTextNodeRemover; any other
			// expression type throws InvalidCastException here.
			EmptyTextNodeRemover emptyTextNodeRemover = (EmptyTextNodeRemover)getExpression();
			// Only a consuming sweep takes the pattern route; every other sweep falls through to
			// the null return at the end.
			if (Streamability.getSweep(emptyTextNodeRemover) == Sweep.CONSUMING)
			{
				Expression baseExpression = emptyTextNodeRemover.getBaseExpression();
				// A null pattern means the base expression cannot be matched as a streaming
				// pattern, so no watch maker is offered.
				Pattern pattern = StreamingPatternMaker.makeStreamingPattern(baseExpression, getConfiguration(), null);
				if (pattern != null)
				{
					// The pattern is captured in the watch maker so that each call to makeWatch
					// builds a fresh Trigger on it.
					return new _WatchMaker_dq(this, pattern);
				}
				return null;
			}
			return null;
		}

        [MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(27)]
		public EmptyTextNodeRemoverAdjunct()
		{
		}

		[LineNumberTable(51), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			// Each call builds a new item feed on this adjunct's expression, writing to the given
			// output under the given context.
			return new _ItemFeed_du(this, getExpression(), @out, context);
		}

		[SpecialName, MethodImpl(MethodImplOptions.NoInlining)]
		public static void __clinit()
		{
		}

		[HideFromJava]
		static EmptyTextNodeRemoverAdjunct()
		{
			StreamingAdjunct.__clinit();
		}

		[SpecialName, EnclosingMethod(null, "getWatchMaker", "(Z)Lcom.weldelia.ee.stream.watch.WatchMaker;")]
		internal class _WatchMaker_dq : Object, WatchMaker
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal Pattern _p;

			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal EmptyTextNodeRemoverAdjunct _outerThis;

			[LineNumberTable(new byte[]
			{
				159, 179, 103,
				110, 108
			}), MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				// The output is wrapped in a SimpleContentFeed before it is handed to the trigger,
				// so matched content reaches the output through that feed.
				SimpleContentFeed simpleContentFeed = new SimpleContentFeed(@out);
				Trigger result = new Trigger(_p, simpleContentFeed, context);
				// The trigger takes its pipeline configuration from the watch manager before it is
				// returned.
				result.setPipelineConfiguration(watchManager.getPipelineConfiguration());
				return result;
			}
            
			[LineNumberTable(35), MethodImpl(MethodImplOptions.NoInlining)]
			internal _WatchMaker_dq(EmptyTextNodeRemoverAdjunct _outerThis, Pattern _p)
			{
				this._outerThis = _outerThis;
				this._p = _p;
			}
		}

		[SpecialName, EnclosingMethod(null, "makeItemFeed", "(Lcom.weldelia.ee.stream.watch.WatchManager;Lcom.weldelia.ee.stream.feed.Feed;Lnet.sf.saxon.expr.XPathContext;)Lcom.weldelia.ee.stream.feed.Feed;")]
		internal class _ItemFeed_du : ItemFeed
		{
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal EmptyTextNodeRemoverAdjunct _outerThis;

			[LineNumberTable(55), MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override Receiver startSelectedParentNode(FleetingParentNode node, Location loc)
			{
				// The downstream feed's receiver is returned, so the parent node's content
				// bypasses the empty-text check in processItem.
				return getResult().startSelectedParentNode(node, loc);
			}

			[LineNumberTable(new byte[] { 10, 110 }), MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void endSelectedParentNode(Location loc)
			{
				getResult().endSelectedParentNode(loc);
			}

			[Signature("(Lnet/sf/saxon/om/Item<*>;)V"), LineNumberTable(new byte[]
			{
				15, 127, 9, 206
			}), MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void processItem(Item item)
			{
				// Only text items are length-tested. A text node with value "" is dropped, while
				// an element with no content is still forwarded.
				if (AdjacentTextNodeMerger.isTextNode(item) && item.getStringValueCS().length() == 0)
				{
					return;
				}
				getResult().processItem(item);
			}

            [LineNumberTable(51), MethodImpl(MethodImplOptions.NoInlining)]
			internal _ItemFeed_du(EmptyTextNodeRemoverAdjunct _outerThis, Expression expression, Feed @out, XPathContext context) : base(expression, @out, context)
			{
				this._outerThis = _outerThis;
			}
		}
	}
}
