/*
 * Merges runs of consecutive text items passing through the feed into one parentless node.
 * Non-empty text strings are collected in buffer, and prevText records that some are waiting. The
 * next non-text item first sends the buffered text downstream as an Orphan of node kind 3, then is
 * forwarded itself. close sends any text still buffered before closing the downstream feed, so
 * trailing text is only delivered once close is called.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.util;

namespace com.weldelia.stream.feed
{
	public class AdjacentTextNodeMergerFeed : ItemFeed
	{
		private FastStringBuffer buffer;

		internal bool prevText;

		[LineNumberTable(new byte[]
		{
			159,
			173,
			235,
			60,
			109,
			199
		})]
		[Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AdjacentTextNodeMergerFeed(Expression expr, Feed result, Stack contextStack) : base(expr, result, contextStack)
		{
			// Holds the text of the current run. It is cleared only after that text has been sent
			// downstream.
			this.buffer = new FastStringBuffer(100);
			this.prevText = false;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			159,
			177,
			230,
			74
		})]
		public override void open()
		{
			base.open();
		}

		[LineNumberTable(new byte[]
		{
			5,
			136,
			111,
			116,
			124,
			135,
			101,
			104,
			114,
			104,
			127,
			3,
			109,
			140,
			103,
			140
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void append(Item item)
		{
			bool flag = AdjacentTextNodeMerger.isTextNode(item);
			if (flag)
			{
				CharSequence charSequence = item.getStringValueCS();
				// Empty text is dropped and leaves prevText unchanged, so it neither starts a run
				// nor splits one. Text "a", "" and "b" still become one node "ab".
				bool flag2 = charSequence.length() > 0;
				if (flag2)
				{
					this.buffer.append(charSequence);
					this.prevText = true;
				}
			}
			else
			{
				bool flag3 = this.prevText;
				// A pending run is emitted before the non-text item, so output order matches input
				// order.
				if (flag3)
				{
					Orphan orphan = new Orphan(this.getPipelineConfiguration().getConfiguration());
					orphan.setNodeKind(3);
					orphan.setStringValue(CharSequence.Cast(this.buffer.toString()));
					this.getResult().append(orphan);
					this.buffer.setLength(0);
				}
				this.prevText = false;
				this.getResult().append(item);
			}
		}

		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[LineNumberTable(new byte[]
		{
			33,
			104,
			113,
			103,
			127,
			2,
			108,
			140,
			107
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			// This is the same flush as in append, for text that ends the stream.
			bool flag = this.prevText;
			if (flag)
			{
				Orphan orphan = new Orphan(this.getPipelineConfiguration().getConfiguration());
				orphan.setNodeKind(3);
				orphan.setStringValue(CharSequence.Cast(this.buffer.toString()));
				this.getResult().append(orphan);
				this.buffer.setLength(0);
			}
			// Closes the downstream feed directly, with the same effect as the base close.
			this.getResult().close();
		}
	}
}
