/*
 * Holds a fork block expression and its action expressions, and on each makeEventFeed call wraps
 * them in a new ForkingFeed tied to the given parent feed and stack.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
namespace com.weldelia.stream.adjunct
{
	[EnclosingMethodAttribute("com.weldelia.stream.adjunct.ForkAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
	[InnerClassAttribute(null, 0)]
	[SourceFileAttribute("ForkAdjunct.java")]
	[Modifiers(Modifiers.Super)]
	sealed class ForkEventFeedMaker : EventFeedMaker
	{
		[LineNumberTable(new byte[] { 159, 180, 110, 108, 103 })]
		public sealed override EventFeed makeEventFeed(WatchManager watchManager, Feed parent, java.util.Stack stack)
		{
			ForkingFeed fork = new ForkingFeed(forkBlock, parent, stack);
			// The actions and watch manager are set after construction but before the feed is
			// returned, so the caller receives a fully configured feed.
			fork.setActions(actions);
			fork.setWatchManager(watchManager);
			return fork;
		}

		[LineNumberTable(36)]
		internal ForkEventFeedMaker(ForkAdjunct thisInstance, net.sf.saxon.expr.Expression expression, InvertedExpression[] invertedExpressionArray)
		{
			this.adjunct = thisInstance;
			this.forkBlock = expression;
			this.actions = invertedExpressionArray;
		}
		
		private ForkAdjunct adjunct = null;
		
		private net.sf.saxon.expr.Expression forkBlock = null;
		
		private InvertedExpression[] actions = null;
	}

}
