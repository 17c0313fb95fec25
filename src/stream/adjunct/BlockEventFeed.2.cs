/*
 * Streams one child of a block while evaluating its other children directly. open writes the
 * results of the children before the streamed one, append forwards streamed items unchanged, and
 * close writes the children after it. Output therefore keeps the block's child order, provided
 * open precedes every append and close follows the last one.
 */
namespace com.weldelia.stream.adjunct
{
	using System.Runtime.CompilerServices;

    using IKVM.Attributes;

    using net.sf.saxon.expr;
	using net.sf.saxon.expr.instruct;
	using net.sf.saxon.om;
	using net.sf.saxon.trans;

	using com.weldelia.stream.feed;
	using com.weldelia.stream.watch;

	using System;
	using java.util;

	using Console = System.Console;

	[EnclosingMethod("com.weldelia.stream.adjunct.BlockAdjunct$1", "makeEventFeed", "(Lcom.weldelia.stream.watch.WatchManager;Lcom.weldelia.stream.feed.Feed;Ljava.util.Stack;)Lcom.weldelia.stream.feed.EventFeed;")]
	[Modifiers(Modifiers.Super)]
	[SourceFile("BlockAdjunct.java")]
	internal sealed class BlockEventFeed : EventFeed
	{
		private readonly BlockEventFeedMaker maker;

		[LineNumberTable(27)]
		internal BlockEventFeed(BlockEventFeedMaker maker, Expression expression, Feed output, Stack context)
			: base(expression, output, context)
		{
			this.maker = maker;
		}

		[LineNumberTable(new byte[]
		                 	{159, 171, 102, 113, 112, 143, 103, 99, 130, 108,
		                 		226, 56, 230, 74})]
		public override void open()
		{
			base.open();
			Expression[] children = ((Block) getExpression()).getChildren();
			// Evaluates children 0 to childIndex-1 in full. For example, with childIndex 2 and
			// five children, children 0 and 1 are written here, child 2 arrives through append,
			// and children 3 and 4 are written in close.
			for (int i = 0; i < maker.childIndex; i++)
			{
				SequenceIterator kids = children[i].iterate(getContext());
				Item item;
				while ((item = kids.next()) != null)
				{
					getResult().append(item);
				}
			}
		}

		[LineNumberTable(new byte[]
		                 	{159, 186, 108})]
		public override void append(Item item)
		{
			getResult().append(item);
		}

		[LineNumberTable(new byte[]
		                 	{159, 190, 113, 115, 143, 103, 99, 130, 108, 226,
		                 		56, 230, 74, 102})]
		public override void close()
		{
			Expression[] children = ((Block) getExpression()).getChildren();
			// Starts just past the streamed child. If that child is the last one, this loop does
			// nothing.
			for (int i = maker.childIndex + 1; i < children.Length; i++)
			{
				SequenceIterator kids = children[i].iterate(getContext());
				Item item;
				while ((item = kids.next()) != null)
				{
					getResult().append(item);
				}
			}
			// The base close runs after the trailing items have been appended.
			base.close();
		}
	}
}
