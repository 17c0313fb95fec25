/*
 * Builds event feeds that fork their input for a fixed expression, giving each one the inverted
 * actions and the caller's watch manager. The expression and actions are fixed at construction,
 * while each makeEventFeed call wraps its own input feed and context stack in a new ForkingFeed.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using Feed = com.weldelia.stream.feed.Feed;
	using EventFeedMaker = com.weldelia.stream.feed.EventFeedMaker;
	using ForkingFeed = com.weldelia.stream.watch.ForkingFeed;
	using WatchManager = com.weldelia.stream.watch.WatchManager;
	using Expression = net.sf.saxon.expr.Expression;
	using Stack = java.util.Stack;

	/// <summary>
	/// Creates a forking feed for a fork expression, supplying it with the inverted
	/// actions and the watch manager.
	/// </summary>
	internal sealed class ForkingFeedMaker : EventFeedMaker
	{
		private readonly ForkAdjunct this_;
		private readonly Expression expr;
		private readonly InvertedExpression[] actions;

		public override Feed makeEventFeed(WatchManager watchManager, Feed @in, Stack contextStack)
		{
			// Each call makes a new feed, yet every feed from this maker is handed the same
			// actions array.
			ForkingFeed feed = new ForkingFeed(expr, @in, contextStack);
			feed.setActions(actions);
			feed.setWatchManager(watchManager);
			return feed;
		}

		internal ForkingFeedMaker(ForkAdjunct this_, Expression expr, InvertedExpression[] actions)
		{
			this.this_ = this_;
			this.expr = expr;
			this.actions = actions;
		}
	}
}
