using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using com.weldelia.ee.stream.feed;

namespace com.weldelia.ee.stream.adjunct
{
	public class SnapshotFnStreamer : ComposingAdjunct, com.weldelia.ee.stream.feed.FeedMaker
	{
		public SnapshotFnStreamer()
		{
			{
			}
		}

		/// <summary>Transform or aggregate a feed of items (documents) into a feed of nodes, taking a snapshot of the state of
		/// the each document when grounded</summary>
		/// <param name="watchManager">records what watches are in place; needed to support requests to watch underlying documents</param>
		/// <param name="out">the destination for the resulting feed</param>
		public override com.weldelia.ee.stream.feed.Feed makeComposingAction(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new com.weldelia.ee.stream.feed.SnapshotFeed(watchManager, @out, context);
		}

		/// <summary>
		/// Returns a watch maker only when the first argument can be turned into a streaming
		/// pattern; otherwise returns null.
		/// </summary>
		public override com.weldelia.ee.stream.watch.WatchMaker getWatchMaker(bool forGrouping)
		{
			net.sf.saxon.expr.Expression arg = ((net.sf.saxon.expr.SystemFunctionCall)getExpression()).getArg(0);
			// The null third argument is passed through as the code has it; a null result means
			// the argument cannot be expressed as a streaming pattern.
			net.sf.saxon.pattern.Pattern sp = StreamingPatternMaker.makeStreamingPattern(arg, getConfiguration(), null);
			if (sp != null)
			{
				return new SnapshotWatchMaker(this, sp);
			}
			return null;
		}

		private sealed class SnapshotWatchMaker : com.weldelia.ee.stream.watch.WatchMaker
		{
			public SnapshotWatchMaker(SnapshotFnStreamer _enclosing, net.sf.saxon.pattern.Pattern sp)
			{
				this._enclosing = _enclosing;
				this.sp = sp;
			}

			/// <summary>
			/// Each call builds a new SnapshotFeed, so every trigger writes its snapshots to its
			/// own feed in front of the given output.
			/// </summary>
			public com.weldelia.ee.stream.watch.Trigger makeWatch(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context)
			{
				com.weldelia.ee.stream.feed.SnapshotFeed trigger = new com.weldelia.ee.stream.feed.SnapshotFeed(watchManager, @out, context);
				// The trigger pairs the pattern with the snapshot feed, so only nodes matched by
				// the pattern reach the feed.
				return new com.weldelia.ee.stream.watch.Trigger(sp, trigger, context);
			}

			private readonly SnapshotFnStreamer _enclosing;

			private readonly net.sf.saxon.pattern.Pattern sp;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			// Same feed as the composing action, so documents fed directly as items are
			// snapshotted the same way.
			return new com.weldelia.ee.stream.feed.SnapshotFeed(watchManager, @out, context);
		}
	}
}
