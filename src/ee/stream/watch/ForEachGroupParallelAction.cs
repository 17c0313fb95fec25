/*
 * Runs an xsl:for-each-group over streamed input, placing each selected node into one or more
 * groups by its grouping key and building every group side by side as the input passes. For each
 * selected node, startSelectedParentNode works out the key through getGroupingKey in a shared
 * population context. It then either creates a group with makeNewGroup or appends the node to an
 * existing group, and tracks groups both in a key map and in creation order. Each group writes
 * into its own EventBuffer through its own body context. When the body consumes the node, the
 * node's events go to the group's feed, or through a ForkingFeed when the node joins several
 * groups. open must run before the first node, and close finishes every group and replays the
 * buffers into the result in first-seen group order.
 */
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.watch
{
	public class ForEachGroupParallelAction : com.weldelia.ee.stream.watch.ForEachAction
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[] { 23, 237, 43, 107, 107, 231, 84, 109, 108, 109, 108 })]
		public ForEachGroupParallelAction(com.weldelia.ee.stream.watch.WatchManager watchManager, net.sf.saxon.expr.instruct.ForEachGroup expression, com.weldelia.ee.stream.feed.Feed result, net.sf.saxon.expr.XPathContext context) : base(watchManager, expression, result, context)
		{
			// Group lookup table: the key is the list of comparable match keys for one group, so
			// two nodes land in the same group only when their key lists are equal.
			groups = new java.util.HashMap();
			groupList = new java.util.ArrayList();
			// Group positions are handed out from 1 upward, in the order groups are first created.
			groupSequence = 1;
			// This minor context is used only to evaluate grouping keys. open replaces its current
			// iterator with a ManualIterator that getGroupingKey then drives by hand.
			populationContext = context.newMinorContext();
			collator = expression.getCollation();
			implicitTimezone = context.getImplicitTimezone();
			compositeKeys = expression.isComposite();
		}

		/// <summary>
		/// Static accessor through which AnchorFilter reads the node most recently passed to
		/// startSelectedParentNode.
		/// </summary>
		[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Static | IKVM.Attributes.Modifiers.Synthetic)]
		[IKVM.Attributes.LineNumberTable(50)]
		internal static net.sf.saxon.om.NodeInfo getAnchorNode(com.weldelia.ee.stream.watch.ForEachGroupParallelAction forEachGroupParallelAction)
		{
			return forEachGroupParallelAction.anchorNode;
		}

		/// <summary>
		/// Evaluates the grouping-key expression with the item as context and returns the raw
		/// atomic values. As a side effect, it appends one comparable match key per value to
		/// matchKeys, in the same order as the values.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item;Ljava/util/List<Lnet/sf/saxon/expr/sort/AtomicMatchKey;>;)Lnet/sf/saxon/om/AtomicArray;")]
		[IKVM.Attributes.LineNumberTable(new byte[] { 47, 104, 144, 113, 103, 102, 113, 109, 103, 127, 0, 123, 98 })]
		[IKVM.Attributes.Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		private net.sf.saxon.om.AtomicArray getGroupingKey(net.sf.saxon.om.Item item, java.util.List matchKeys)
		{
			// currentItemFeed is set while a selected node is open and cleared by
			// endSelectedParentNode, so a non-null value means a new selected node has started
			// inside the previous one.
			if (currentItemFeed != null)
			{
				throw new XPathException("xsl:for-each-group can't handle overlapping (crawling) nodes");
			}
			// The cast depends on open having installed a ManualIterator. Incrementing the
			// position on each call makes position() inside the key expression count the selected
			// nodes 1, 2, 3 and so on.
			ManualIterator manualIterator = (ManualIterator)populationContext.getCurrentIterator();
			manualIterator.setContextItem(item);
			manualIterator.incrementPosition();
			net.sf.saxon.expr.Expression groupingKey = ((ForEachGroup)getExpression()).getGroupingKey();
			AtomicArray atomicArray = new AtomicArray(groupingKey.iterate(populationContext));
			java.util.Iterator iterator = atomicArray.iterator();
			while (iterator.hasNext())
			{
				AtomicValue atomicValue = (AtomicValue)iterator.next();
				// The comparable form takes the collator and implicit timezone into account, so it
				// is these keys, not the raw values, that are hashed and compared when matching
				// groups.
				matchKeys.add(atomicValue.getXPathComparable(false, collator, implicitTimezone));
			}
			return atomicArray;
		}

		/// <summary>
		/// Creates a group whose first member is item. It gives the group its own output buffer and
		/// its own major context, and registers the group both in the lookup map under groupingKey
		/// and at the end of groupList.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item;Ljava/util/List<Lnet/sf/saxon/expr/sort/AtomicMatchKey;>;Lnet/sf/saxon/om/AtomicSequence;)Lcom/weldelia/ee/stream/watch/ForEachGroupParallelAction$GroupInfo;")]
		[IKVM.Attributes.LineNumberTable(new byte[] { 160, 116, 103, 241, 70, 113, 123, 104, 104, 104, 104, 108, 135, 110, 109 })]
		private com.weldelia.ee.stream.watch.ForEachGroupParallelAction.GroupInfo makeNewGroup(net.sf.saxon.om.Item item, java.util.List groupingKey, net.sf.saxon.om.AtomicSequence atomicSeq)
		{
			com.weldelia.ee.stream.watch.ForEachGroupParallelAction.GroupInfo groupInfo = new com.weldelia.ee.stream.watch.ForEachGroupParallelAction.GroupInfo(null);
			groupInfo.outputter = new EventBuffer(getPipelineConfiguration());
			// A separate thread context per group keeps each group's current group, grouping key
			// and output receiver apart from the others.
			net.sf.saxon.expr.XPathContextMajor xPathContextMajor = XPathContextMajor.newThreadContext((net.sf.saxon.expr.XPathContextMinor)getContext());
			// Post-increment: the first group gets position 1 and the counter moves to 2.
			int groupPosition = groupSequence++;
			ManualGroupIterator manualGroupIterator = new ManualGroupIterator(item, groupPosition);
			manualGroupIterator.setCurrentGroupingKey(atomicSeq);
			manualGroupIterator.startNewCurrentGroup(item);
			xPathContextMajor.setCurrentIterator(manualGroupIterator);
			xPathContextMajor.setCurrentGroupIterator(manualGroupIterator);
			xPathContextMajor.setReceiver(groupInfo.outputter);
			groupInfo.bodyContext = xPathContextMajor;
			groups.put(groupingKey, groupInfo);
			groupList.add(groupInfo);
			return groupInfo;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[] { 32, 103, 114 })]
		[IKVM.Attributes.Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
		{
			base.open(terminator);
			populationContext.setCurrentIterator(new ManualIterator());
		}

		/// <summary>
		/// Called for each selected node. It assigns the node to its group or groups and returns
		/// the receiver that will take the node's events, or null when no group consumes them.
		/// </summary>
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			74, 102, 105, 135, 98, 104, 103, 141, 113, 102,
			114, 99, 127, 0, 107, 104, 106, 105, 143, 102,
			162, 99, 103, 131, 127, 3, 127, 1, 116, 138,
			109, 109, 100, 159, 3, 151, 137, 107, 103, 122,
			112, 124, 105, 105, 105, 105, 148, 234, 70, 118,
			137, 142, 185, 98, 105, 127, 6, 104, 162, 177,
			100, 114, 104, 238, 72, 100, 147, 109, 101, 105,
			106, 115, 145, 115, 175
		})]
		[IKVM.Attributes.Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
		{
			java.util.List matchKeys = new java.util.ArrayList();
			AtomicArray atomicArray = getGroupingKey(node, matchKeys);
			// Recorded before any group is processed, so AnchorFilter tests patterns against this
			// node.
			anchorNode = node;
			java.util.List distinctKeyValues = null;
			java.util.List groupKeys;
			// With composite keys, the whole key sequence forms one group key; for example, values
			// (a, b) give one group keyed by [a, b].
			if (compositeKeys)
			{
				groupKeys = new java.util.ArrayList(1);
				groupKeys.add(matchKeys);
			}
			else
			{
				// Without composite keys, each distinct value is its own group. For example,
				// values (a, b, a) give group keys [a] and [b], with distinctKeyValues holding a
				// and b; the second a is skipped.
				groupKeys = new java.util.ArrayList(matchKeys.size());
				distinctKeyValues = new java.util.ArrayList();
				java.util.HashSet hashSet = new java.util.HashSet(groupKeys.size());
				int keyIndex = 0;
				java.util.Iterator iterator = matchKeys.iterator();
				while (iterator.hasNext())
				{
					AtomicMatchKey atomicMatchKey = (AtomicMatchKey)iterator.next();
					if (hashSet.add(atomicMatchKey))
					{
						java.util.List singleKey = new java.util.ArrayList(1);
						singleKey.add(atomicMatchKey);
						groupKeys.add(singleKey);
						// keyIndex tracks the position in matchKeys, which matches the position in
						// atomicArray, so the raw value stored here belongs to the key just added.
						distinctKeyValues.add(atomicArray.itemAt(keyIndex));
					}
					keyIndex++;
				}
			}
			net.sf.saxon.@event.Receiver receiver = null;
			java.util.List feeds = new java.util.ArrayList();
			int index = 0;
			java.util.Iterator groupKeyIterator = groupKeys.iterator();
			while (groupKeyIterator.hasNext())
			{
				java.util.List groupKey = (java.util.List)groupKeyIterator.next();
				AtomicSequence groupAtomicKey;
				if (compositeKeys)
				{
					groupAtomicKey = atomicArray;
				}
				else
				{
					groupAtomicKey = (AtomicSequence)distinctKeyValues.get(index++);
				}
				GroupInfo groupInfo = (GroupInfo)groups.get(groupKey);
				bool isNewGroup = groupInfo == null;
				// Watches registered while this group is being handled are captured in the scope.
				// For a new group they become its watchList further down.
				WatchManager.GroupingScope groupingScope = getWatchManager().startGroupingScope();
				getWatchManager().startCapturingGroupingWatches(groupingScope);
				// A node that repeats an existing key joins that group's current group instead of
				// starting a new one.
				if (isNewGroup)
				{
					groupInfo = makeNewGroup(node, groupKey, groupAtomicKey);
				}
				else
				{
					((ManualGroupIterator)groupInfo.bodyContext.getCurrentGroupIterator()).appendToCurrentGroup(node);
				}
				groupInfo.scope = groupingScope;
				// In consuming mode the group's feed receives this node's events. A new group
				// builds its feed once here, and later members reuse it.
				if (isActionConsuming())
				{
					if (isNewGroup)
					{
						// The feed chain ends in the group's EventBuffer, so body output is held
						// back until close replays it.
						ForkAdjunct.FeedToEventBuffer feedToEventBuffer = new ForkAdjunct.FeedToEventBuffer(groupInfo.outputter, getResult(), getContext());
						NoOpenOrCloseFeed noOpenOrCloseFeed = new NoOpenOrCloseFeed(feedToEventBuffer, groupInfo.bodyContext);
						com.weldelia.ee.stream.watch.Trigger trigger = getInversion().getWatch(getWatchManager(), noOpenOrCloseFeed, groupInfo.bodyContext);
						net.sf.saxon.pattern.Pattern selection = trigger.getSelection();
						Feed action = trigger.getAction();
						// An anchor pattern means the action applies to the anchor node itself.
						// Any other selection is filtered so that only nodes matching beneath the
						// current anchor reach the action.
						if (selection is AnchorPattern)
						{
							groupInfo.feed = action;
							groupInfo.feed.open(getTerminator());
						}
						else
						{
							AnchorFilter filter = new AnchorFilter(this, selection);
							groupInfo.feed = new FilteringFeed(action, getContext(), filter);
							if (selection is AncestorQualifiedPattern)
							{
								// This kind of selection is also registered as a watch with the
								// manager, and the group's feed is wrapped in NoCloseFeed.
								getWatchManager().addWatch(trigger, true);
								groupInfo.feed = new NoCloseFeed(groupInfo.feed, getContext());
							}
						}
					}
					else if (groupInfo.watchList != null)
					{
						// Watches belonging to an existing group are moved onto the new member
						// node, so their matching follows the current anchor.
						java.util.Iterator watchIterator = groupInfo.watchList.iterator();
						while (watchIterator.hasNext())
						{
							com.weldelia.ee.stream.watch.Watch watch = (Watch)watchIterator.next();
							watch.setAnchorNode(node);
						}
					}
					feeds.add(groupInfo.feed);
				}
				else if (isNewGroup)
				{
					// In non-consuming mode the body is evaluated once, when the group is created.
					// Later members only extend the group through appendToCurrentGroup.
					Expression expression = ((ForEachGroup)getExpression()).getActionExpression();
					expression.process(groupInfo.bodyContext);
				}
				if (isNewGroup)
				{
					groupInfo.watchList = groupInfo.scope.watches;
				}
				getWatchManager().stopCapturingGroupingWatches(groupingScope);
			}
			// One group's feed is used directly. Several feeds are combined so the node's events
			// reach every group it belongs to.
			if (!feeds.isEmpty())
			{
				if (feeds.size() == 1)
				{
					currentItemFeed = (Feed)feeds.get(0);
					receiver = currentItemFeed.startSelectedParentNode(node, locationId);
				}
				else
				{
					currentItemFeed = new ForEachGroupParallelAction.ForkingFeed(feeds, getResult());
					receiver = currentItemFeed.startSelectedParentNode(node, locationId);
				}
			}
			return receiver;
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[] { 160, 204, 104, 108, 135 })]
		[IKVM.Attributes.Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId)
		{
			// Clearing currentItemFeed here lets the next selected node pass the overlap check in
			// getGroupingKey.
			if (isActionConsuming() && currentItemFeed != null)
			{
				currentItemFeed.endSelectedParentNode(locationId);
				currentItemFeed = null;
			}
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(new byte[] { 160, 212, 127, 4, 104, 127, 1, 102, 130, 104, 139, 104, 242, 69, 101, 104 })]
		[IKVM.Attributes.Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void close()
		{
			// Groups are finished in creation order. For each one, its watches and feed are closed
			// before its buffered output is replayed into the result receiver, so output appears
			// grouped in first-seen order.
			java.util.Iterator iterator = groupList.iterator();
			while (iterator.hasNext())
			{
				GroupInfo groupInfo = (GroupInfo)iterator.next();
				if (groupInfo.watchList != null)
				{
					java.util.Iterator watchIterator = groupInfo.watchList.iterator();
					while (watchIterator.hasNext())
					{
						Watch watch = (Watch)watchIterator.next();
						watch.close();
					}
				}
				if (groupInfo.feed != null)
				{
					groupInfo.feed.close();
				}
				EventBuffer eventBuffer = groupInfo.outputter;
				eventBuffer.replay(getResult().getReceiver());
			}
			base.close();
		}

		/// <summary>
		/// Maps each group key list to its group. It is filled only by makeNewGroup.
		/// </summary>
		[IKVM.Attributes.Signature("Ljava/util/HashMap<Ljava/util/List<Lnet/sf/saxon/expr/sort/AtomicMatchKey;>;Lcom/weldelia/ee/stream/watch/ForEachGroupParallelAction$GroupInfo;>;")]
		private java.util.HashMap groups;

		/// <summary>
		/// Same groups as the map, kept in creation order. close relies on this order when emitting
		/// output.
		/// </summary>
		[IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/stream/watch/ForEachGroupParallelAction$GroupInfo;>;")]
		private java.util.List groupList;

		/// <summary>
		/// Next group position to assign; it starts at 1.
		/// </summary>
		private int groupSequence;

		private net.sf.saxon.expr.XPathContext populationContext;

		private StringCollator collator;

		private int implicitTimezone;

		/// <summary>
		/// Feed handling the currently open selected node; it is null between nodes.
		/// </summary>
		private com.weldelia.ee.stream.feed.Feed currentItemFeed = null;

		/// <summary>
		/// Copied from the expression at construction. It decides whether a node's key values form
		/// one group or one group per distinct value.
		/// </summary>
		private bool compositeKeys;

		private NodeInfo anchorNode;

		/// <summary>
		/// Passes each accepted item to the wrapped feed's processItem.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		private sealed class FeedItemConsumer : ItemConsumer
		{
			public void accept(Item item)
			{
				this.feed.processItem(item);
			}

			private readonly com.weldelia.ee.stream.feed.Feed feed;

			internal FeedItemConsumer(com.weldelia.ee.stream.feed.Feed feed)
			{
				this.feed = feed;
			}
		}

		/// <summary>
		/// Filter for group feeds whose selection is not an anchor pattern. It matches an item only
		/// when the pattern matches beneath the action's current anchor node.
		/// </summary>
		[System.Runtime.CompilerServices.SpecialName]
		[IKVM.Attributes.EnclosingMethod(null, "startSelectedParentNode", "(Lcom.weldelia.ee.stream.om.FleetingParentNode;Lnet.sf.saxon.expr.parser.Location;)Lnet.sf.saxon.event.Receiver;")]
		internal class AnchorFilter : java.lang.Object, com.weldelia.ee.stream.feed.FilteringFeed.Filter
		{
			[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Final | IKVM.Attributes.Modifiers.Synthetic)]
			internal net.sf.saxon.pattern.Pattern pattern;

			[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Final | IKVM.Attributes.Modifiers.Synthetic)]
			internal com.weldelia.ee.stream.watch.ForEachGroupParallelAction action;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(177)]
			internal AnchorFilter(com.weldelia.ee.stream.watch.ForEachGroupParallelAction forEachGroupParallelAction, net.sf.saxon.pattern.Pattern pattern)
			{
				this.action = forEachGroupParallelAction;
				this.pattern = pattern;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(180)]
			[IKVM.Attributes.Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual int matches(net.sf.saxon.om.Item item, int position)
			{
				int result;
				// Returns 1 for a match and 0 otherwise.
				if (!this.pattern.matchesBeneathAnchor((NodeInfo)item, com.weldelia.ee.stream.watch.ForEachGroupParallelAction.getAnchorNode(this.action), this.action.bodyContext))
				{
					result = 0;
				}
				else
				{
					result = 1;
				}
				return result;
			}
		}

		/// <summary>
		/// Per-group state: the body context with its group iterator, the consuming feed, the
		/// buffered output and the watches captured when the group was created.
		/// </summary>
		[IKVM.Attributes.InnerClass(null, IKVM.Attributes.Modifiers.Private | IKVM.Attributes.Modifiers.Static)]
		internal class GroupInfo : java.lang.Object
		{
			public net.sf.saxon.expr.XPathContext bodyContext;

			public com.weldelia.ee.stream.feed.Feed feed;

			public net.sf.saxon.@event.EventBuffer outputter;

			[IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/stream/watch/Watch;>;")]
			public java.util.List watchList;

			public WatchManager.GroupingScope scope;

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Synthetic)]
			[IKVM.Attributes.LineNumberTable(64)]
			internal GroupInfo(com.weldelia.ee.stream.watch.ForEachGroupParallelAction.AnchorFilter filter)
				: this()
			{
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(64)]
			private GroupInfo()
			{
			}
		}

		/// <summary>
		/// Fans one selected node out to several group feeds. Each call is forwarded to every prong
		/// in list order.
		/// </summary>
		[IKVM.Attributes.InnerClass(null, IKVM.Attributes.Modifiers.Private | IKVM.Attributes.Modifiers.Static)]
		internal class ForkingFeed : java.lang.Object, com.weldelia.ee.stream.feed.Feed
		{
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.Signature("(Ljava/util/List<Lcom/weldelia/ee/stream/feed/Feed;>;Lcom/weldelia/ee/stream/feed/Feed;)V")]
			[IKVM.Attributes.LineNumberTable(new byte[] { 160, 236, 104, 103 })]
			public ForkingFeed(java.util.List prongs, com.weldelia.ee.stream.feed.Feed result)
			{
				this.result = result;
				this.prongs = prongs;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(new byte[] { 160, 242, 127, 1, 102, 98 })]
			[IKVM.Attributes.Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual void close()
			{
				java.util.Iterator iterator = this.prongs.iterator();
				while (iterator.hasNext())
				{
					Feed feed = (Feed)iterator.next();
					feed.close();
				}
			}

			public virtual net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
			{
				return null;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(new byte[] { 160, 254, 127, 1, 103, 98 })]
			[IKVM.Attributes.Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual void open(com.weldelia.ee.stream.watch.Terminator terminator)
			{
				java.util.Iterator iterator = this.prongs.iterator();
				while (iterator.hasNext())
				{
					Feed feed = (Feed)iterator.next();
					feed.open(terminator);
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(new byte[] { 161, 5, 98, 127, 1, 105, 99, 159, 6, 98 })]
			[IKVM.Attributes.Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
			{
				// Receivers are chained with TeeOutputter, skipping nulls. For example, prongs
				// returning r1, null and r3 give TeeOutputter(r1, r3), and if every prong returns
				// null the result is null.
				net.sf.saxon.@event.Receiver combined = null;
				java.util.Iterator iterator = this.prongs.iterator();
				while (iterator.hasNext())
				{
					Feed feed = (Feed)iterator.next();
					net.sf.saxon.@event.Receiver receiver = feed.startSelectedParentNode(node, locationId);
					if (receiver != null)
					{
						if (combined == null)
						{
							combined = receiver;
						}
						else
						{
							combined = new TeeOutputter(combined, receiver);
						}
					}
				}
				return combined;
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(new byte[] { 161, 17, 127, 1, 103, 98 })]
			[IKVM.Attributes.Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual void endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId)
			{
				java.util.Iterator iterator = this.prongs.iterator();
				while (iterator.hasNext())
				{
					Feed feed = (Feed)iterator.next();
					feed.endSelectedParentNode(locationId);
				}
			}

			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
			[IKVM.Attributes.LineNumberTable(new byte[] { 161, 24, 127, 1, 103, 98 })]
			[IKVM.Attributes.Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
			public virtual void processItem(net.sf.saxon.om.Item item)
			{
				java.util.Iterator iterator = this.prongs.iterator();
				while (iterator.hasNext())
				{
					Feed feed = (Feed)iterator.next();
					feed.processItem(item);
				}
			}

			/// <summary>
			/// Reports the receiver of the result feed it was built with, not that of any prong.
			/// </summary>
			[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
			[IKVM.Attributes.LineNumberTable(401)]
			public virtual net.sf.saxon.@event.Receiver getReceiver()
			{
				return this.result.getReceiver();
			}

			[IKVM.Attributes.Signature("Ljava/util/List<Lcom/weldelia/ee/stream/feed/Feed;>;")]
			private java.util.List prongs;

			private com.weldelia.ee.stream.feed.Feed result;
		}
	}
}
