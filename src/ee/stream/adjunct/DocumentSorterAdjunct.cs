namespace com.weldelia.ee.stream.adjunct {
	using FleetingNode = com.weldelia.ee.stream.om.FleetingNode;
	using FleetingParentNode = com.weldelia.ee.stream.om.FleetingParentNode;
	using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using PostureAndSweep = com.weldelia.ee.stream.PostureAndSweep;
	using Sweep = com.weldelia.ee.stream.Sweep;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using WatchMaker = com.weldelia.ee.stream.watch.WatchMaker;
	using Streamability = com.weldelia.ee.stream.Streamability;
	using Posture = com.weldelia.ee.stream.Posture;
	using net.sf.saxon;
	using net.sf.saxon.expr;
	using net.sf.saxon.expr.sort;
	using net.sf.saxon.om;
	using net.sf.saxon.pattern;
	using IntHashMap = net.sf.saxon.z.IntHashMap;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Receiver = net.sf.saxon.@event.Receiver;
	using Location = net.sf.saxon.expr.parser.Location;
	using Navigator = net.sf.saxon.tree.util.Navigator;
	using ListIterator = net.sf.saxon.tree.iter.ListIterator;
	using IKVM.Attributes;
	using IKVM.Runtime;

	/// <summary>
	/// Adjunct for a DocumentSorter. It decides whether the sort can be avoided under streaming,
	/// and it supplies feeds that put the operand's nodes back into document order.
	/// </summary>
	[Implements(new string[]{"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class DocumentSorterAdjunct : TransmissionAdjunct, FeedMaker {
				

		/// <summary>
		/// Make streaming pattern
		/// </summary>
		/// <param name="config"> argument </param>
		/// <returns> the toStreamingPattern </returns>
		/// if dynamic error occurs
		[LineNumberTable(108)]
		public override Pattern toStreamingPattern(Configuration config) {
			// The pattern is built from the base expression, not from the sorter. A null result
			// means the base cannot be written as a pattern, which computeStreamability reports as
			// not streamable.
			return Streamability.toStreamingPattern(((DocumentSorter)getExpression()).getBaseExpression(), config);
		}

		/// <summary>
		/// Create a message saying that the base expression requires sorting in order to generate
		/// nodes in document order
		/// </summary>
		/// <returns> a message explaining why this expression isn't streamable </returns>
		[LineNumberTable(94)]
		private string needsSorting() {
			return new java.lang.StringBuilder().append("Expression ").append(((DocumentSorter)getExpression()).getBaseExpression().toShortString()).append(" requires sorting nodes into document order").toString();
		}

		/// <summary>
		/// Determine the intrinsic motion of the expression
		/// </summary>
		/// <param name="contextInfo">    Static information about the context item
		/// </param>
		/// <param name="reasons">        If not null, error messages will be appended to this list. Each error message
		///                         takes the form of a <seealso cref="Supplier"/>&lt;<seealso cref="string"/>&gt; whose {@code get()}
		///                         method will provide the text of the message when needed; this allows the cost of
		///                         message construction to be avoided when the expression is streamable. </param>
		/// <returns> An object containing a <tt>Posture</tt> and a <tt>Sweep</tt>. These indicate whether the
		/// operand expression can be evaluated in streaming or non-streaming operand, respectively </returns>
		[LineNumberTable(new byte[]{10, 108, 103, 105, 159, 1, 109, 99, 109, 159, 12, 
			134, 104, 108, 130, 109, 159, 17, 166, 127, 9, 121, 130, 99, 159, 22})]
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons) {
			DocumentSorter sorter = (DocumentSorter) getExpression();
			Expression @base = sorter.getBaseExpression();
			PostureAndSweep ps = Streamability.getStreamability(@base, contextInfo, reasons);
			// Only the roaming, free-ranging case tries the scanning-pattern route. Every other
			// result is settled by the posture and sweep test further down.
			if (ps.getSweep() == Sweep.FREE_RANGING && ps.getPosture() == Posture.ROAMING) {
				Pattern p = toStreamingPattern(getConfiguration());
				if (p == null) {
					if (reasons != null) {
						reasons.add(needsSorting());
						reasons.add("The expression " + @base + " cannot be used as a scanning expression, because it is not valid as a pattern");
					}
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				if (p.isMotionless()) {
					// Recording the pattern on the base expression is what makes getWatchMaker
					// return a watch maker. Without this property it returns null.
					@base.setExtraProperty("scanningPattern", p);
					return ps;
				}
				if (reasons != null) {
					reasons.add(needsSorting());
					reasons.add("The expression " + sorter.getBaseExpression() + " cannot be used as a scanning expression, because as a pattern, it is not motionless");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// ROAMING can only reach this test with a sweep other than FREE_RANGING, because the
			// roaming, free-ranging case has already returned above.
			if (ps.getSweep() == Sweep.MOTIONLESS || ps.getPosture() == Posture.GROUNDED || ps.getPosture() == Posture.STRIDING || ps.getPosture() == Posture.CRAWLING || ps.getPosture() == Posture.ROAMING) {
				return ps; // streamable already
			} else {
				if (reasons != null) {
					reasons.add("Expression " + sorter.getBaseExpression().toShortString() + " requires sorting nodes into document order");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
		}

		/// <summary>
		/// Get the watch-maker for this expression, supplying a watch-maker that constructs watches
		/// for the nodes that this expression will select. This method is required for the streaming adjunct;
		/// </summary>
		/// <param name="forGrouping"> true if watch is requested with the intention of using it for grouping
		///                   rather than for streaming content to a destination. This argument has relevance in cases where
		///                   grounded data is materialised at different points, for grouping and for regular processing, because
		///                   it allows the materialization in each use case to be optimized independently. </param>
		/// <returns> a watch maker suitable for the expression </returns>
		/// <exception cref="XPathException"> if a dynamic error occurs during this process </exception>
		[LineNumberTable(new byte[]{63, 113, 109, 109, 39, 161})]
		public override WatchMaker getWatchMaker(bool forGrouping) {
			Expression @base = ((DocumentSorter)getExpression()).getBaseExpression();
			// This property is only set by computeStreamability, and only when the base formed a
			// motionless pattern.
			if (@base.getExtraProperty("scanningPattern") != null) {
				StreamingAdjunct pathAdjunct = StreamingAdjunct.makeStreamingAdjunct(getConfiguration(), @base);
				// The forGrouping argument is not passed on; the path adjunct is always asked with
				// false.
				return pathAdjunct.getWatchMaker(false);
			}
			return null;
		}

		/// <summary>
		/// Make the Feed object that will receive a sequence of items and perform the operation on them. Note that the
		/// type of feed for the operand is always an ItemFeed. If the output of the expression is to be a push feed,
		/// it will be TransmittingFeed rather than this Feed
		/// </summary>
		/// <param name="watchManager">   manager for watches returning motion-sensing operands </param>
		/// <param name="out">            the Feed to which results should be written
		/// </param>
		/// <returns> the Feed to be used by the operand of the current expression </returns>
		[LineNumberTable(new byte[]{73, 124, 138})]
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context) {
			// A crawling base goes to MixedPostureSorter, which handles streamed and grounded
			// nodes separately. Every other posture uses ancestor rearranging.
			Posture posture = Streamability.getPosture(((DocumentSorter)getExpression()).getBaseExpression());
			if (posture == Posture.CRAWLING) {
				return new MixedPostureSorter(@out, context);
			} else {
				return new AncestorArrangingFeed(@out, context);
			}
		}

		[LineNumberTable(132)]
		public override FeedMaker getFeedMaker(int arg) {
			// Only operand 0 is fed through this adjunct's own feed.
			return arg == 0 ? this : base.getFeedMaker(arg);
		}
				
		// Puts runs of nodes that arrive child-first back into document order. For example, nodes
		// c (depth 3), then its parent b (2), then b's parent a (1) stack up as [c, b, a]. The
		// flush then pops them and emits a, b, c.
		internal class AncestorArrangingFeed : ItemFeed {

			/// <summary>
			/// Maps a depth to the last node emitted at that depth. It is never cleared, so it
			/// carries over between flushes and between runs.
			/// </summary>
			[Signature("Lnet/sf/saxon/z/IntHashMap<Lnet/sf/saxon/om/NodeInfo;>;")]
			public IntHashMap mostRecentAtDepth;

			[Signature("Ljava/util/Stack<Lnet/sf/saxon/om/NodeInfo;>;")]
			public java.util.Stack stack;
			
			/// <summary>
			/// Create an AncestorArrangingFeed
			/// </summary>
			/// <param name="out">      the destination for sorted output </param>
			/// <param name="context">  XPath evaluation context </param>
			[LineNumberTable(new byte[]{99, 234, 60, 107, 203})]
			public AncestorArrangingFeed(Feed @out, XPathContext context) : base(@out, context) {
				mostRecentAtDepth = new IntHashMap();
				stack = new java.util.Stack();
			}

			/// <summary>
			/// Output everything that is left on the stack
			/// </summary>
			/// <exception cref="XPathException"> if an error occurs </exception>
			[LineNumberTable(new byte[]{125, 103, 109, 113, 104, 114, 103, 103, 142, 101})]
			private void flush() {
				Feed @out = getResult();
				while (!stack.isEmpty()) {
					NodeInfo node = (NodeInfo) stack.pop();
					int depth = depthOfNode(node);
					NodeInfo last = (NodeInfo) mostRecentAtDepth.get(depth);
					// This compares object references, not node identity. A node that is pushed
					// twice in a row is emitted once, because the second pop finds itself recorded
					// at its depth.
					if (last == null || last != node) {
						@out.processItem(node);
						mostRecentAtDepth.put(depth, node);
					}
				}
			}

			/// <summary>
			/// Supporting method to compute the depth of a node
			/// </summary>
			/// <param name="node">  the node whose depth is required
			/// </param>
			/// <returns>            the depth of the node, where the Document node is zero,
			///         the root element is 1, and so on </returns>
			[LineNumberTable(new byte[]{160, 74, 98, 107, 134})]
			private int depthOfNode(NodeInfo node) {
				// A node without a parent gets depth 0, whether or not it is a document node. The
				// cost grows with the depth and is paid for each popped node.
				int depth = 0;
				while ((node = node.getParent()) != null) {
					depth++;
				}
				return depth;
			}

			/// <summary>
			/// Accept an item </summary>
			/// <param name="item"> the item to be processed </param>
			/// <exception cref="XPathException"> if an error occurs </exception>
			[LineNumberTable(new byte[]{104, 103, 159, 6, 239, 69, 102, 107, 141})]
			public override void processItem(Item item) {
				NodeInfo node = (NodeInfo) item;
				// The new node extends the current run only if it is an ancestor-or-self of the
				// node on top. Anything else ends the run and flushes it.
				if (!stack.isEmpty() && Navigator.isAncestorOrSelf(node, (NodeInfo) stack.peek())) {
					stack.push(node);
				} else {
					flush();
					stack = new java.util.Stack();
					stack.push(node);
				}
			}

			/// <summary>
			/// End of event stream
			/// </summary>
			/// <exception cref="XPathException"> if a failure occurs </exception>
			[LineNumberTable(new byte[]{120, 102, 104})]
			public override void close() {
				// Pending nodes must be flushed before the end of the stream is passed on, or the
				// last run would be lost.
				flush();
				base.close();
			}
		}

		// Streamed (fleeting) nodes pass straight through in arrival order. Grounded items are
		// held back until close and then emitted in document order, always after every streamed
		// node.
		internal class MixedPostureSorter : ItemFeed {
			
			[LineNumberTable(new byte[]{160, 96, 234, 61, 203})]
			public MixedPostureSorter(Feed @out, XPathContext context) : base(@out, context) {
				groundedItems = new java.util.ArrayList();
			}

			[LineNumberTable(236)]
			private void outputGroundedItem(NodeInfo node) 
			{
				getResult().processItem(node);
			}

			[LineNumberTable(215)]
			public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId) 
			{
				return getResult().startSelectedParentNode(node, locationId);
			}

			[LineNumberTable(new byte[]{160, 106, 104, 142, 141})]
			public override void processItem(Item item) 
			{
				// Streamed nodes cannot be held after their events have passed, so they are
				// forwarded at once.
				if (item is FleetingNode) {
					getResult().processItem(item);
				} else {
					groundedItems.add(item);
				}
			}

			[LineNumberTable(new byte[]{160, 115, 110})]
			public override void 
				endSelectedParentNode(Location locationId) 
			{
				getResult().endSelectedParentNode(locationId);
			}

			[LineNumberTable(new byte[]{
				160, 120, 108, 108, 113, 104
			})]
			public override void close() 
			{
				ListIterator list = new ListIterator(groundedItems);
				// GlobalOrderComparer allows nodes from different documents to be ordered.
				// DocumentOrderIterator sorts them and drops duplicates.
				DocumentOrderIterator iter = new DocumentOrderIterator(list, GlobalOrderComparer.getInstance());
				iter.forEachOrFail(new GroundedItemOutputter(this));
				base.close();
			}

			[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item<*>;>;")]
			public java.util.List groundedItems;

			internal sealed class GroundedItemOutputter : ItemConsumer {
				private readonly MixedPostureSorter sorter;

				internal GroundedItemOutputter(MixedPostureSorter sorter) {
					this.sorter = sorter;
				}

				public void accept(Item item) {
					// Every buffered grounded item must be a node; any other item fails this cast.
					sorter.outputGroundedItem((NodeInfo) item);
				}
			}
		}
	}


}
