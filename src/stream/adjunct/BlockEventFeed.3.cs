/*
 * Streams a Block whose child at insertionPoint is the streamed one, while keeping the block's
 * order of output. Open evaluates and appends every child before that index, append passes the
 * streamed items through, and close evaluates every child after it. For example, with four
 * children and insertionPoint 2, open emits children 0 and 1, the streamed items of child 2 arrive
 * through append, and close emits child 3.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using net.sf.saxon.om;
using net.sf.saxon.expr.instruct;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), EnclosingMethodAttribute("com.weldelia.stream.adjunct.BlockAdjunct$1", "makeEventFeed", "(Lcom.weldelia.stream.watch.WatchManager;Lcom.weldelia.stream.feed.Feed;Ljava.util.Stack;)Lcom.weldelia.stream.feed.EventFeed;"), InnerClass(null, default(Modifiers)), SourceFile("BlockAdjunct.java")]
	internal sealed class BlockEventFeed : EventFeed
	{
		[LineNumberTable(27), MethodImpl(MethodImplOptions.NoInlining)]
		internal BlockEventFeed(BlockEventFeedMaker maker, Expression expression, Feed downstream, Stack stack) : base(expression, downstream, stack)
		{
			this.maker = maker;
		}
		
		[LineNumberTable(new byte[] { 159, 171, 102, 113, 112, 143, 103, 99, 130, 108, 226, 56, 230, 74 }), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		
		public override void open()
		{
			// The base open runs first, and the leading children are appended before any streamed
			// item can arrive through append.
			base.open();
			Expression[] children = ((Block)this.getExpression()).getChildren();
			for (int i = 0; i < this.maker.insertionPoint; i++)
			{
				SequenceIterator iter = children[i].iterate(this.getContext());
				for (; ; )
				{
					Item it = iter.next();
					// A null item marks the end of the child's sequence.
					if (it == null)
					{
						break;
					}
					this.getResult().append(it);
				}
			}
		}
		
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining), LineNumberTable(new byte[] { 159, 186, 108 })]
		
		public override void append(Item item)
		{
			this.getResult().append(item);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[] { 159, 190, 113, 115, 143, 103, 99, 130, 108, 226, 56, 230, 74, 102 })]
		
		public override void close()
		{
			Expression[] children = ((Block)this.getExpression()).getChildren();
			// Starting at insertionPoint + 1 skips the streamed child itself. When insertionPoint
			// is the last index, this loop does nothing.
			for (int i = this.maker.insertionPoint + 1; i < children.Length; i++)
			{
				SequenceIterator iter = children[i].iterate(this.getContext());
				for (; ; )
				{
					Item it = iter.next();
					if (it == null)
					{
						break;
					}
					this.getResult().append(it);
				}
			}
			// The base close runs only after the trailing children have been appended.
			base.close();
		}
		
		private BlockEventFeedMaker maker;
	}
}
