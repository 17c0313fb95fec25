/*
 * Answers a streamed emptiness test. It yields false as soon as any item arrives and true if the
 * input ends with no items. EmptyFeed tracks whether an item has been seen. The first item sends
 * false to the result, closes the result and terminates the stream. On close, true is sent only if
 * no item came.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon;
using net.sf.saxon.@event;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.stream.adjunct
{
	[global::IKVM.Attributes.Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class EmptyStreamer : InspectionAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		[LineNumberTable(18)]
		public EmptyStreamer() : base()
		{
		}

		[LineNumberTable(21), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new EmptyStreamer.EmptyFeed(this, this.getExpression(), @out, context);
		}

		[HideFromJava]
		static EmptyStreamer()
		{
			InspectionAdjunct.__clinit();
		}

		[SpecialName, EnclosingMethod(null, "makeItemFeed", "(Lcom.weldelia.ee.stream.watch.WatchManager;Lcom.weldelia.ee.stream.feed.Feed;Lnet.sf.saxon.expr.XPathContext;)Lcom.weldelia.ee.stream.feed.Feed;")]
		internal class EmptyFeed : com.weldelia.ee.stream.feed.ItemFeed
		{
			/// <summary>
			/// Set once the answer false has been sent. Reset by open and close, so a reused feed
			/// starts out unanswered.
			/// </summary>
			internal bool found;
			[Modifiers(Modifiers.Synthetic | Modifiers.Final)]
			internal EmptyStreamer outer;

			[LineNumberTable(new byte[] { 159, 163, 147 })]
			internal EmptyFeed(EmptyStreamer streamer, net.sf.saxon.expr.Expression exp, com.weldelia.ee.stream.feed.Feed result, net.sf.saxon.expr.XPathContext context) : base(exp, result, context)
			{
				this.outer = streamer;
				this.found = false;
			}

			[LineNumberTable(new byte[] { 159, 169, 103, 103 }), Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
			{
				base.open(terminator);
				this.found = false;
			}

			[Signature("(Lnet/sf/saxon/om/Item<*>;)V"), Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			}), LineNumberTable(new byte[] { 159, 175, 104, 112, 103, 107, 141 })]
			public override void processItem(Item item)
			{
				// Only the first item matters. Any later items reaching this feed are ignored, so
				// the result receives exactly one boolean.
				if (!this.found)
				{
					this.getResult().processItem(BooleanValue.FALSE);
					this.found = true;
					this.getResult().close();
					// Terminating stops further reading of the stream, since its remaining items
					// cannot change the answer.
					this.getTerminator().terminate();
				}
			}

			[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			}), LineNumberTable(new byte[] { 159, 185, 104, 112, 139, 103 })]
			public override void close()
			{
				// If no item arrived, for example on an empty input, true is sent here. If false
				// was already sent, the result has already been closed in processItem.
				if (!this.found)
				{
					this.getResult().processItem(BooleanValue.TRUE);
					this.getResult().close();
				}
				this.found = false;
			}
		}
	}
}
