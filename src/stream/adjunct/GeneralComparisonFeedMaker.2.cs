/*
 * Builds item feeds for a general comparison. Each makeItemFeed call wraps the given input feed
 * and context stack in a new GeneralComparisonFeed, using the expression and operator code fixed
 * at construction.
 */
#pragma warning disable 1591

namespace com.weldelia.stream.adjunct
{
	using GeneralComparisonFeed = com.weldelia.stream.feed.GeneralComparisonFeed;
	using Feed = com.weldelia.stream.feed.Feed;
	using ItemFeedMaker = com.weldelia.stream.feed.ItemFeedMaker;
	using WatchManager = com.weldelia.stream.watch.WatchManager;
	using Expression = net.sf.saxon.expr.Expression;
	using Stack = java.util.Stack;

	/// <summary>
	/// Creates a feed that evaluates a general comparison expression with the given operator.
	/// </summary>
	internal sealed class GeneralComparisonFeedMaker : ItemFeedMaker
	{
		private readonly GeneralComparisonAdjunct this_;
		private readonly Expression expr;
		/// <summary>
		/// Operator code, passed through unchanged to every feed this maker creates.
		/// </summary>
		private readonly int op;

		public override Feed makeItemFeed(WatchManager watchManager, Feed @in, Stack contextStack)
		{
			return new GeneralComparisonFeed(expr, op, @in, contextStack);
		}

		internal GeneralComparisonFeedMaker(GeneralComparisonAdjunct this_, Expression expr, int op)
		{
			this.this_ = this_;
			this.expr = expr;
			this.op = op;
		}
	}
}
