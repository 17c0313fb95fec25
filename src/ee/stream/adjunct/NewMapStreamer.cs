using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using ikvm.@internal;
using Streamability = com.weldelia.ee.stream.Streamability;
using Err = net.sf.saxon.trans.Err;
using XPathException = net.sf.saxon.trans.XPathException;
using UnsupportedOperationException = java.lang.UnsupportedOperationException;
using HashTrieMap = net.sf.saxon.ma.map.HashTrieMap;
using KeyValuePair = net.sf.saxon.ma.map.KeyValuePair;
using MapEntry = net.sf.saxon.ma.map.MapFunctionSet.MapEntry;
using MapItem = net.sf.saxon.ma.map.MapItem;
using Block = net.sf.saxon.expr.instruct.Block;
using SystemFunctionCall = net.sf.saxon.expr.SystemFunctionCall;

namespace com.weldelia.ee.stream.adjunct
{
	/// <summary>
	/// This class provides a streaming implementation of the map constructor, where the argument is a
	/// block of map entries. The entries are evaluated as the input is read, and the resulting map is
	/// delivered when the feed is closed.
	/// </summary>
	public class NewMapStreamer : StreamingAdjunct, FeedMaker
	{
		public override PostureAndSweep computeStreamability(com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			SystemFunctionCall call = (SystemFunctionCall)getExpression();
			net.sf.saxon.expr.Expression arg = call.getArg(0);
			// This expression was compiled on the assumption that it is a map constructor, but it may also
			// be a SpreadExpression
			if (!(arg is Block)) {
				return base.computeStreamability(contextInfo, reasons);
			}
			Block block = (Block)arg;
			net.sf.saxon.expr.Operand[] children = block.getOperanda();
			// An empty block yields an empty map without reading any input.
			if (children.Length == 0) {
				return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			}

			// Verify that each child expression is a map construction; if not, it might be a spread expression
			Sweep max = Sweep.MOTIONLESS;
			foreach (net.sf.saxon.expr.Operand op in children) {
				net.sf.saxon.expr.Expression child = op.getChildExpression();
				if (!child.isCallOn(ClassLiteral<MapEntry>.Value)) {
					return base.computeStreamability(contextInfo, reasons);
				}
				PostureAndSweep ps = Streamability.getStreamability(child, contextInfo, reasons);
				// A single roaming or free-ranging entry makes the whole constructor
				// roaming and free-ranging, and that verdict is also recorded on the block.
				if (ps.getPosture() == Posture.ROAMING || ps.getSweep() == Sweep.FREE_RANGING) {
					Streamability.setPostureAndSweep(arg, PostureAndSweep.ROAMING_AND_FREE_RANGING);
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				// Otherwise the map takes the widest sweep of its entries, starting from
				// motionless.
				max = Sweep.wider(max, ps.getSweep());
			}

			// The map is always grounded because it is built in full before it is delivered.
			PostureAndSweep result = new PostureAndSweep(Posture.GROUNDED, max);
			Streamability.setPostureAndSweep(arg, result);
			return result;
		}

		private Inversion[] actionInversions;
	
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			SystemFunctionCall call = (SystemFunctionCall)getExpression();
			net.sf.saxon.expr.Expression arg = call.getArg(0);
			if (!(arg is Block)) {
				// This expression was compiled on the assumption that it is a map constructor, but it is actually
				// a SpreadExpression
				return base.getWatchMaker(forGrouping);
			}

			net.sf.saxon.expr.Operand[] children = getChildren();

			// Create the inverted expressions, one for each child expression
			if (actionInversions == null) {
				// The inversions are built once and cached. Each slot matches the child at the
				// same index and stays null for entries that are not consuming.
				actionInversions = new Inversion[children.Length];
				for (int i = 0; i < children.Length; i++) {
					net.sf.saxon.expr.Expression child = children[i].getChildExpression();
					if (Streamability.getSweep(child) == Sweep.CONSUMING) {
						actionInversions[i] = Inversion.invertExpression(child, forGrouping);
					} else {
						actionInversions[i] = null;
					}
				}
			}

			// Now create the watch-maker. At startup time, this evaluates the RHS of each map entry in non-streaming
			// mode, and adds a watch on any nodes selected by those expressions.

			return new ForkingWatchMaker(this);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		private Trigger makeForkingTrigger(WatchManager watchManager, Feed output, net.sf.saxon.expr.XPathContext context)
		{
			return new Trigger(net.sf.saxon.pattern.AnchorPattern.getInstance(), new NewMapForkingFeed(this, getExpression(), output, context, watchManager), context);
		}

		private sealed class ForkingWatchMaker : WatchMaker
		{
			internal ForkingWatchMaker(NewMapStreamer streamer)
			{
				this.streamer = streamer;
			}

			public Trigger makeWatch(WatchManager watchManager, Feed output, net.sf.saxon.expr.XPathContext context)
			{
				return streamer.makeForkingTrigger(watchManager, output, context);
			}

			private readonly NewMapStreamer streamer;
		}
	
		/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
		public virtual Feed makeItemFeed(WatchManager watchManager, Feed @out, net.sf.saxon.expr.XPathContext context)
		{
			return new NewMapSimpleFeed(this, getExpression(), @out, context);
		}

		private net.sf.saxon.expr.Operand[] getChildren() {
			SystemFunctionCall call = (SystemFunctionCall)getExpression();
			net.sf.saxon.expr.Expression arg = call.getArg(0);
			// The cast assumes the argument is a block; the callers reach this only after that
			// check.
			Block bl = (Block)arg;
			return bl.getOperanda();
		}
	
		internal class NewMapForkingFeed : ItemFeed
		{
			public NewMapForkingFeed(NewMapStreamer streamer, net.sf.saxon.expr.Expression expression, Feed result, net.sf.saxon.expr.XPathContext context, WatchManager watchManager) : base(expression, result, context) {
				this.streamer = streamer;
				this.watchManager = watchManager;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void open(Terminator terminator) {
				base.open(terminator);
				resultMap = new HashTrieMap();
				net.sf.saxon.expr.Operand[] children = streamer.getChildren();
				for (int i = 0; i < children.Length; i++) {
					net.sf.saxon.expr.Expression child = children[i].getChildExpression();
					if (Streamability.getSweep(child) == Sweep.CONSUMING)
					{
						// Set up a watch to detect the nodes selected by this entry expression

						ItemFeed destination = new MapEntryFeed(this, getResult(), getContext());
						if (Streamability.getPosture(child) != Posture.GROUNDED) {
							// A non-grounded entry would deliver streamed nodes that disappear
							// once the stream moves on, so it is copied before its value goes into
							// the map.
							destination = new CopyOfFeed(watchManager, destination, getContext());
						}
						// actionInversions[i] is non-null here because getWatchMaker built it with
						// the same consuming test on the same child index, so getWatchMaker must
						// have run before this feed opens.
						watchManager.addWatch(streamer.actionInversions[i].getWatch(watchManager, destination, getContext()), true);
					} else {
						// Evaluate the entry in non-streamed mode
						MapItem map = (MapItem)child.evaluateItem(getContext());
						java.util.Iterator pairs = map.keyValuePairs().iterator();
						while (pairs.hasNext()) {
							KeyValuePair pair = (KeyValuePair)pairs.next();
							// A key already present is a dynamic error. Otherwise addEntry returns
							// the map that must be used from then on, so the field is reassigned.
							if (resultMap.get(pair.key) != null) {
								XPathException e = new XPathException("Duplicate key value in map: " + Err.depict(pair.key), "XTDE3365");
								dynamicError(e);
							} else {
								resultMap = resultMap.addEntry(pair.key, pair.value);
							}
						}
					}
				}
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, net.sf.saxon.expr.parser.Location location) {
				// This feed reads no nodes itself; consuming entries reach it only through the
				// watches added in open.
				return null;
			}

			internal class MapEntryFeed : ItemFeed {
				internal MapEntryFeed(NewMapForkingFeed parentFeed, Feed result, net.sf.saxon.expr.XPathContext context) : base(result, context) {
					this.parentFeed = parentFeed;
				}

				/// <summary>
				/// Nothing is set up per entry, because every pair goes straight into the parent's
				/// map.
				/// </summary>
				public override void open(Terminator _) {
				}

				/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
				public override void processItem(net.sf.saxon.om.Item item) {
					java.util.Iterator pairs = ((MapItem)item).keyValuePairs().iterator();
					while (pairs.hasNext()) {
						KeyValuePair pair = (KeyValuePair)pairs.next();
						if (parentFeed.resultMap.get(pair.key) != null) {
							XPathException e = new XPathException("Duplicate key value in map: " + Err.depict(pair.key), "XTDE3365");
							dynamicError(e);
						} else {
							parentFeed.resultMap = parentFeed.resultMap.addEntry(pair.key, pair.value);
						}
					}
				}

				/// <summary>
				/// Nothing is forwarded here, because only the parent's close delivers the finished
				/// map.
				/// </summary>
				public override void close() {
				}

				/// <summary>
				/// A failed entry marks the parent as failed, so the parent delivers no partial
				/// map.
				/// </summary>
				public override void setHasFailed() {
					parentFeed.setHasFailed();
				}

				internal NewMapForkingFeed parentFeed;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void processItem(net.sf.saxon.om.Item item) {
				// Entries arrive only through watches or immediate evaluation in open, never as
				// items passed to this feed.
				throw new UnsupportedOperationException();
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void close() {
				// After a failure nothing is sent downstream. The map is dropped either way.
				if (!hasFailed()) {
					Feed dest = getResult();
					dest.processItem(resultMap);
					dest.close();
				}
				resultMap = null;
			}

			internal WatchManager watchManager;
			internal HashTrieMap resultMap;
			internal NewMapStreamer streamer;
		}

		internal class NewMapSimpleFeed : ItemFeed
		{
			public NewMapSimpleFeed(NewMapStreamer streamer, net.sf.saxon.expr.Expression expression, Feed result, net.sf.saxon.expr.XPathContext context) : base(expression, result, context) {
				this.streamer = streamer;
			}
	
			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void open(Terminator _)
			{
				base.open(_);
				resultMap = new HashTrieMap();
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void processItem(net.sf.saxon.om.Item item) {
				if (item is MapItem) {
					java.util.Iterator pairs = ((MapItem)item).keyValuePairs().iterator();
					while (pairs.hasNext()) {
						KeyValuePair pair = (KeyValuePair)pairs.next();
						// initialPut adds in place, and its result is true when the key was
						// already there.
						bool duplicate = resultMap.initialPut(pair.key, pair.value);
						if (duplicate) {
							XPathException e = new XPathException("Duplicate key value in map: " + Err.depict(pair.key), "XTDE3365");
							dynamicError(e);
						}
					}
				} else {
					// Every item handed to the constructor must be a map, otherwise a type error
					// is raised.
					XPathException e = new XPathException("Argument to map constructor contains an item that is not a map", "XPTY0004");
					e.setIsTypeError(true);
					dynamicError(e);
				}
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"></exception>
			public override void close() {
				if (!hasFailed()) {
					Feed dest = getResult();
					dest.processItem(resultMap);
					dest.close();
				}
				resultMap = null;
			}

			internal HashTrieMap resultMap;
			internal NewMapStreamer streamer;
		}
	}
}
