/*
 * Merges runs of adjacent text nodes in a streamed sequence into single text nodes. The feed
 * collects the string values of consecutive non-empty text items in a buffer. It emits one new
 * text node when the run is broken by a non-text item, by the start or end of a selected parent
 * node, or by close. In each case the merged text is sent before the event that broke the run. The
 * watch maker routes nodes matching the base expression's pattern through a simple content feed
 * into the output.
 */
using System;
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
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;
using net.sf.saxon.type;


namespace com.weldelia.ee.stream.adjunct
{
	[Implements(new string[] { "com.weldelia.ee.stream.feed.FeedMaker" })]
	public class AdjacentTextNodeMergerAdjunct : TransmissionAdjunct, FeedMaker
	{
		internal class TextMergerWatchMaker : java.lang.Object, WatchMaker
		{
			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal Pattern pattern;

			[Modifiers(Modifiers.Final | Modifiers.Synthetic)]
			internal AdjacentTextNodeMergerAdjunct adjunct;

			[LineNumberTable(37)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal TextMergerWatchMaker(AdjacentTextNodeMergerAdjunct adjunct, Pattern pattern)
			{
				this.adjunct = adjunct;
				this.pattern = pattern;
			}

			[LineNumberTable(new byte[] { 159, 181, 103, 110, 108 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				// Matched content reaches out through a SimpleContentFeed, and the trigger takes
				// its pipeline configuration from the watch manager.
				SimpleContentFeed contentFeed = new SimpleContentFeed(@out);
				Trigger trigger = new Trigger(this.pattern, contentFeed, context);
				trigger.setPipelineConfiguration(watchManager.getPipelineConfiguration());
				return trigger;
			}
		}

		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		internal class AdjacentTextNodeMergerFeed : ItemFeed
		{
			/// <summary>
			/// Holds the concatenated text of the current run; it starts with capacity for 100
			/// characters and is emptied after each flush, so one buffer is reused across runs.
			/// </summary>
			private FastStringBuffer buffer;

			/// <summary>
			/// True only while the buffer holds text from at least one non-empty text item that has
			/// not yet been emitted.
			/// </summary>
			internal bool prevText;

			[LineNumberTable(new byte[] { 23, 235, 60, 109, 199 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public AdjacentTextNodeMergerFeed(Expression expression, Feed result, XPathContext context)
				: base(expression, result, context)
			{
				this.buffer = new FastStringBuffer(100);
				this.prevText = false;
			}

			[LineNumberTable(new byte[] { 60, 104, 113, 103, 127, 2, 108, 140, 135 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private void flush()
			{
				// With no pending run nothing is sent, so zero-length text items never produce an
				// output node on their own.
				if (this.prevText)
				{
					// The merged node is a standalone orphan text node built from the pipeline's
					// configuration and holding the whole buffered string.
					Orphan textNode = new Orphan(this.getPipelineConfiguration().getConfiguration());
					textNode.setNodeKind(net.sf.saxon.type.Type.TEXT);
					java.lang.CharSequence text = this.buffer.toString();
					textNode.setStringValue(text);
					this.getResult().processItem(textNode);
					// Clearing the buffer here keeps text from this run out of the next one.
					this.buffer.setLength(0);
				}
				this.prevText = false;
			}

			[LineNumberTable(new byte[] { 28, 102 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override Receiver startSelectedParentNode(FleetingParentNode node, Location location)
			{
				// Flushing first keeps the merged text ahead of the new parent node in the output.
				this.flush();
				return this.getResult().startSelectedParentNode(node, location);
			}

			[LineNumberTable(new byte[] { 34, 102, 110 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void endSelectedParentNode(Location location)
			{
				this.flush();
				this.getResult().endSelectedParentNode(location);
			}

			[LineNumberTable(new byte[] { 47, 104, 111, 116, 124, 135, 98, 102, 142 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void processItem(Item item)
			{
				// Example: text items 'a', a zero-length one, then 'b', then element e leave 'ab'
				// in the buffer; when e arrives, one text node 'ab' is sent, then e.
				if (AdjacentTextNodeMerger.isTextNode(item))
				{
					java.lang.CharSequence text = item.getStringValueCS();
					if (text.length() > 0)
					{
						this.buffer.append(text);
						this.prevText = true;
					}
				}
				else
				{
					this.flush();
					this.getResult().processItem(item);
				}
			}

			[LineNumberTable(new byte[] { 80, 102, 109 })]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				// Without this flush, a trailing run of text would be lost when the downstream
				// feed closes.
				this.flush();
				this.getResult().close();
			}
		}

		[LineNumberTable(29)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AdjacentTextNodeMergerAdjunct()
		{
		}

		[LineNumberTable(new byte[] { 159, 174, 108, 109, 103, 110, 99, 234, 73, 130 })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			AdjacentTextNodeMerger merger = (AdjacentTextNodeMerger)this.getExpression();
			// A watch maker exists only when the merger's sweep is Sweep.CONSUMING and its base
			// expression converts to a streaming pattern. In every other case the result is null.
			if (Streamability.getSweep(merger) == Sweep.CONSUMING)
			{
				Expression baseExpression = merger.getBaseExpression();
				Pattern pattern = StreamingPatternMaker.makeStreamingPattern(baseExpression, this.getConfiguration(), null);
				if (pattern != null)
				{
					return new AdjacentTextNodeMergerAdjunct.TextMergerWatchMaker(this, pattern);
				}
				return null;
			}
			return null;
		}

		[LineNumberTable(54)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new AdjacentTextNodeMergerAdjunct.AdjacentTextNodeMergerFeed(this.getExpression(), @out, context);
		}
	}
}
