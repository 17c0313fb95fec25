/*
 * Factory for streamed Block expressions. It records which child is the streamed one and hands
 * itself to every BlockEventFeed it creates. Each feed can then read insertionPoint to split the
 * remaining children into those emitted on open and those emitted on close.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.expr;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;

namespace com.weldelia.stream.adjunct
{
	
	[Modifiers(Modifiers.Super), InnerClass(null, default(Modifiers)), EnclosingMethodAttribute("com.weldelia.stream.adjunct.BlockAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;"), SourceFile("BlockAdjunct.java")]
	internal sealed class BlockEventFeedMaker : EventFeedMaker
	{
		[LineNumberTable(25), MethodImpl(MethodImplOptions.NoInlining)]
		internal BlockEventFeedMaker(BlockAdjunct adjunct, Expression expression, int insertionPoint)
		{
			this.adjunct = adjunct;
			this.expression = expression;
			this.insertionPoint = insertionPoint;
		}
		
		[Signature("(Lcom/weldelia/stream/watch/WatchManager;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)Lcom/weldelia/stream/feed/EventFeed;"), MethodImpl(MethodImplOptions.NoInlining), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(27)]
		
		public override Feed makeEventFeed(WatchManager watcher, Feed downstream, Stack stack)
		{
			// Passing this lets the feed read insertionPoint, the only per-block setting it needs.
			return new BlockEventFeed(this, this.expression, downstream, stack);
		}
		
		private BlockAdjunct adjunct;
		
		private Expression expression;
		
		/// <summary>
		/// Index of the streamed child. Children with lower indexes are evaluated in open and those
		/// with higher indexes in close. Values outside 0 to child count minus 1 shift or skip
		/// children.
		/// </summary>
		public int insertionPoint;
	}
}
