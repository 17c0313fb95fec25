/*
 * Stores a comparand expression and an operator code, and wraps each upstream feed it is given in
 * a GeneralComparisonFeed built from those two values.
 */
namespace com.weldelia.stream.adjunct
{
	sealed class GeneralComparisonFeedMaker : com.weldelia.stream.feed.ItemFeedMaker
	{
		internal GeneralComparisonAdjunct adjunct;

		internal net.sf.saxon.expr.Expression comparand;

		internal int comparisonOperator;

		internal GeneralComparisonFeedMaker(GeneralComparisonAdjunct a, net.sf.saxon.expr.Expression b, int c)
		{
			this.adjunct = a;
			this.comparand = b;
			this.comparisonOperator = c;
		}

		/// <summary>
		/// Each call returns a new feed that takes feed b and stack c as given; the watch manager
		/// is not passed on.
		/// </summary>
		public override com.weldelia.stream.feed.Feed makeItemFeed(com.weldelia.stream.watch.WatchManager a, com.weldelia.stream.feed.Feed b, java.util.Stack c)
		{
			return new com.weldelia.stream.feed.GeneralComparisonFeed(this.comparand, this.comparisonOperator, b, c);
		}
	}

}
