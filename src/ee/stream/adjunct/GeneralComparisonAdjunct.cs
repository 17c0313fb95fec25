/*
 * Builds the streaming evaluator for a general comparison: getFeedMaker pairs this adjunct with an
 * argument index in a ComparisonFeedMaker, and each makeItemFeed call on that maker creates a
 * GeneralComparisonFeed over the adjunct's expression that writes to the given output feed.
 */
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.trace;
namespace com.weldelia.ee.stream.adjunct
{
	using GeneralComparisonFeed = com.weldelia.ee.stream.feed.GeneralComparisonFeed;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// Adjunct class to general comparison operators such as '='.
	/// 
	/// <para>At evaluation time, the comparison is evaluated by a GeneralComparisonFeed.</para>
	/// </summary>
	public class GeneralComparisonAdjunct : StreamingAdjunct
	{

		/// <summary>
		/// Every argument index gets the same kind of maker; arg is not checked here.
		/// </summary>
		public override FeedMaker getFeedMaker(int arg)
		{
			return new ComparisonFeedMaker(this, arg);
		}

		internal class ComparisonFeedMaker : FeedMaker
		{
			/// <summary>
			/// Argument index from getFeedMaker, passed unchanged to every feed this maker creates.
			/// </summary>
			internal int arg;
			internal GeneralComparisonAdjunct adjunct;

			internal ComparisonFeedMaker(GeneralComparisonAdjunct adjunct, int arg)
			{
				this.adjunct = adjunct;
				this.arg = arg;
			}

			public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
			{
				// A fresh feed is built on each call, and watchManager is not used.
				return new GeneralComparisonFeed(adjunct.getExpression(), arg, @out, context);
			}
		}
	}

}
