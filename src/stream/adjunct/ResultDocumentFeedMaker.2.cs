/*
 * Supplies an event feed, not an item feed, for a result-document expression: each call wraps the
 * parent feed and stack in a ComplexNodeEventFeed built from the stored expression.
 */
using com.weldelia.stream.feed;
using com.weldelia.stream.watch;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using java.util;

namespace com.weldelia.stream.adjunct
{
	internal sealed class ResultDocumentFeedMaker : com.weldelia.stream.feed.EventFeedMaker
	{
		private readonly ResultDocumentAdjunct outerInstance;
		private readonly Expression exp;

		internal ResultDocumentFeedMaker(ResultDocumentAdjunct outerInstance, Expression exp)
		{
			this.outerInstance = outerInstance;
			this.exp = exp;
		}

		/// <summary>
		/// The result is a ComplexNodeEventFeed rather than a feed type of its own.
		/// </summary>
		public override com.weldelia.stream.feed.Feed makeEventFeed(com.weldelia.stream.watch.WatchManager watchManager, com.weldelia.stream.feed.Feed parentFeed, Stack stack)
		{
			return new ComplexNodeEventFeed(exp, parentFeed, stack);
		}
	}
}
