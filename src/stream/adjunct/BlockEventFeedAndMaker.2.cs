/*
 * Streams a Block in which exactly one child, at streamedChildIndex, delivers its items through
 * append. The feed writes everything to the result in block order: open evaluates and emits the
 * children before that index, append passes the streamed child's items straight through, and close
 * evaluates and emits the children after it. For example, with four children and index 2, open
 * emits children 0 and 1, append carries child 2, and close emits child 3. The maker shares the
 * index with every feed it makes.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	internal sealed class BlockEventFeedMaker : global::com.weldelia.stream.feed.EventFeedMaker
	{
		private readonly global::com.weldelia.stream.adjunct.BlockAdjunct adjunct;
		private readonly global::net.sf.saxon.expr.Expression expression;
		/// <summary>
		/// Position in the Block's children of the one child whose output arrives through append,
		/// not by evaluation.
		/// </summary>
		internal readonly int streamedChildIndex;

		internal BlockEventFeedMaker(global::com.weldelia.stream.adjunct.BlockAdjunct adjunct, global::net.sf.saxon.expr.Expression expression, int streamedChildIndex)
		{
			this.adjunct = adjunct;
			this.expression = expression;
			this.streamedChildIndex = streamedChildIndex;
		}

		public override global::com.weldelia.stream.feed.Feed makeEventFeed(global::com.weldelia.stream.watch.WatchManager watchManager, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
		{
			return new global::com.weldelia.stream.adjunct.BlockEventFeed(this, this.expression, result, contextStack);
		}
	}
}

namespace com.weldelia.stream.adjunct
{
	internal sealed class BlockEventFeed : global::com.weldelia.stream.feed.EventFeed
	{
		private readonly global::com.weldelia.stream.adjunct.BlockEventFeedMaker maker;

		internal BlockEventFeed(global::com.weldelia.stream.adjunct.BlockEventFeedMaker maker, global::net.sf.saxon.expr.Expression expression, global::com.weldelia.stream.feed.Feed result, global::java.util.Stack contextStack)
			: base(expression, result, contextStack)
		{
			this.maker = maker;
		}

		public override void open()
		{
			// The base feed is opened before the leading children write any items to the result.
			base.open();
			global::net.sf.saxon.expr.Expression[] children = ((global::net.sf.saxon.expr.instruct.Block)getExpression()).getChildren();
			// Only the children that come before the streamed child are handled here. When the
			// index is 0, this loop runs zero times.
			for (int i = 0; i < this.maker.streamedChildIndex; i++)
			{
				global::net.sf.saxon.om.SequenceIterator iterator = children[i].iterate(getContext());
				global::net.sf.saxon.om.Item item;
				while ((item = iterator.next()) != null)
				{
					getResult().append(item);
				}
			}
		}

		/// <summary>
		/// Items from the streamed child are forwarded unchanged, so they land between the leading
		/// and trailing children's output.
		/// </summary>
		public override void append(global::net.sf.saxon.om.Item value)
		{
			getResult().append(value);
		}

		public override void close()
		{
			global::net.sf.saxon.expr.Expression[] children = ((global::net.sf.saxon.expr.instruct.Block)getExpression()).getChildren();
			// Starts just after the streamed child. When the streamed child is the last child,
			// nothing is emitted here.
			for (int i = this.maker.streamedChildIndex + 1; i < children.Length; i++)
			{
				global::net.sf.saxon.om.SequenceIterator iterator = children[i].iterate(getContext());
				global::net.sf.saxon.om.Item item;
				while ((item = iterator.next()) != null)
				{
					getResult().append(item);
				}
			}
			// base.close runs last, so the trailing children's items reach the result before the
			// feed is closed.
			base.close();
		}
	}
}

#pragma warning restore 1591
