using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.sort;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;
using List = java.util.List;
using ManualIterator = net.sf.saxon.tree.iter.ManualIterator;
using ComplexContentOutputter = net.sf.saxon.@event.ComplexContentOutputter;
using Pattern = net.sf.saxon.pattern.Pattern;
using Item = net.sf.saxon.om.Item;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;
namespace com.weldelia.ee.stream.adjunct
{
	public class ForEachGroupAdjunct : ForEachAdjunct
	{

		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			ForEachGroup instruction = (ForEachGroup)getExpression();
			Expression select = instruction.getSelectExpression();
			Expression actionExpression = instruction.getActionExpression();
			Expression groupByExpression = instruction.getGroupingKey();
			int algorithm = instruction.getAlgorithm();
			PostureAndSweep posture = Streamability.getStreamability(select, contextInfo, reasons);
			// A grounded select is handled like xsl:for-each, with no grouping-specific checks.
			if (posture.getPosture() == Posture.GROUNDED) {
				return base.computeStreamability(contextInfo, reasons);
			}
			// The action and grouping keys are judged against the items the select delivers, using
			// its item type and posture.
			ContextItemStaticInfoEE actionContextInfo = new ContextItemStaticInfoEE(select.getItemType(), false, posture.getPosture());
			if (algorithm == ForEachGroup.GROUP_BY) {
				if (instruction.isInFork()) {
					// #3382: we do now support streaming for xsl:for-each-group when in a fork expression.
					// However, it requires that the grouping expression has sweep "motionless" (because the
					// group key must be computed before the action is started)
					if (Streamability.getStreamability(groupByExpression, actionContextInfo, null).getSweep() != Sweep.MOTIONLESS) {
						// Only the single summary reason is recorded, because the key's own
						// streamability check above is given a null list.
						if (reasons != null) {
							reasons.add("The xsl:for-each-group/@group-by expression is not motionless");
						}
						// Every rejection returns this result, and a reason is added only when the
						// caller supplied a list.
						return PostureAndSweep.ROAMING_AND_FREE_RANGING;
					}
				} else {
					// Outside xsl:fork, for-each-group with an @group-by expression is not
					// supported, because in some cases, the grouping expression may need to be
					// evaluated before the action, and we can't guarantee that.
					if (reasons != null) {
						reasons.add("The xsl:for-each-group instruction has an @group-by attribute and is not within xsl:fork");
					}
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
			}
			if (algorithm == ForEachGroup.GROUP_ADJACENT) {
				// Adjacency is decided as each item arrives, so the key must be computable without
				// consuming the item's content.
				if (Streamability.getStreamability(groupByExpression, actionContextInfo, null).getSweep() != Sweep.MOTIONLESS) {
					if (reasons != null) {
						reasons.add("The xsl:for-each-group/@group-adjacent expression is not motionless");
					}
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
			}
			if (algorithm == ForEachGroup.GROUP_STARTING || algorithm == ForEachGroup.GROUP_ENDING) {
				// Group-starting-with must be motionless because each group is delimited by examining the current item
				// and zero or more following items: it's not possible, therefore, to use this for windowing, because
				// we don't know when the group is complete.
				Pattern groupPattern = (Pattern)groupByExpression;
				if (!groupPattern.isMotionless()) {
					if (reasons != null) {
						string message = algorithm == ForEachGroup.GROUP_STARTING ? "starting-with" : "ending-with";
						reasons.add("The xsl:for-each-group/@group-" + message + " pattern is not motionless");
					}
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
			}
			if (instruction.getSortKeyDefinitions() != null || select is SortExpression) {
				// Don't currently allow sorting in streamable groups, because we would need to implement grouping
				// with the select expression as the grouping key. We don't require this because we don't currently
				// offer sorting of the groups.
				if (reasons != null) {
					reasons.add("Groups cannot be sorted when streaming");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// The returned value is discarded. The call records the action's own reasons, and the
			// posture and sweep of the action are read back separately below.
			Streamability.getStreamability(actionExpression, actionContextInfo, reasons);
			// A crawling select can deliver nested nodes, so an action that consumes each one
			// cannot be streamed.
			if (Streamability.getPosture(select) == Posture.CRAWLING && Streamability.getSweep(actionExpression) == Sweep.CONSUMING) {
				if (reasons != null) {
					reasons.add("The xsl:for-each-group/@select expression has crawling posture (that is, it can select overlapping nodes)");
				}
				return PostureAndSweep.ROAMING_AND_FREE_RANGING;
			}
			// The posture comes from the action. The sweep is the wider of the select's and the
			// action's, so consuming either makes the whole instruction consuming.
			return new PostureAndSweep(Streamability.getPosture(actionExpression), Sweep.wider(Streamability.getSweep(select), Streamability.getSweep(actionExpression)));
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			Configuration config = getConfiguration();
			Expression select = ((ForEachGroup)getExpression()).getSelectExpression();
			// A grounded select has no point in the stream to attach a watch to. Its items are
			// handled by makeItemFeed instead.
			if (Streamability.getPosture(select) == Posture.GROUNDED) {
				// no single-point-of-trigger
				return null;
			}
			Pattern selectPattern = StreamingPatternMaker.makeStreamingPattern(select, config, null);
			StreamingAdjunct selectTransmission = StreamingAdjunct.makeStreamingAdjunct(config, select);
			Inversion inversion = getActionInversion(true);
			// Only group-by gets a parallel action. Every other algorithm partitions the items in
			// arrival order.
			if (((ForEachGroup)getExpression()).getAlgorithm() == ForEachGroup.GROUP_BY) {
				// The grouping-key expression (group-by) is motionless, when following the flow of the select expression.
				// This means we can evaluate the grouping-key on the select node, then process the actions in parallel.
				return new ForEachGroupAdjunct.GroupByWatchMaker(this, inversion, selectPattern, selectTransmission, select);
			} else {
				// All other grouping is based on the lifelines of the select node and the grouping-key expression,
				// which could be patterns or expressions; and may be delayed - we can't evaluate them in parallel.
				// Instead, every item selected needs to be buffered, until we find a time when subsequent groups can
				// be evaluated in parallel. Ideally, we want to minimize the windowing: with global windowing, we
				// will accumulate every group until the select nodes are exhausted, then process the groups in
				// parallel.
				return new ForEachGroupAdjunct.PartitionWatchMaker(this, inversion, selectPattern, selectTransmission, select);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			var instruction = (ForEachGroup)getExpression();
			if (Streamability.getPosture(instruction.getSelectExpression()) == Posture.GROUNDED) {
				// The select is grounded, so items arrive through a feed rather than a watch.
				// Group-by needs the whole population before any group is known.
				if (instruction.getAlgorithm() == ForEachGroup.GROUP_BY) {
					return new ForEachGroupAdjunct.GroupedGroundedDistributedFeed(instruction, @out, context);
				} else {
					// GroupedGroundedFeed.processItem casts the current iterator back to
					// ManualIterator. The boundary tester reads items through this same context,
					// so both must share this iterator.
					var populationContext = context.newMinorContext();
					var population = new ManualIterator();
					populationContext.setCurrentIterator(population);
					// Note, both the output and populationContext need to share the same state.
					return new ForEachGroupAdjunct.GroupedGroundedFeed(instruction, @out, populationContext);
				}
			}
			Inversion inversion = getActionInversion(true);
			var forEachGroupPartitionAction = new ForEachGroupPartitionAction(watchManager, (ForEachGroup)getExpression(), @out, context);
			if (inversion != null) {
				forEachGroupPartitionAction.setInversion(inversion);
			}
			return forEachGroupPartitionAction;
		}

		/// <summary>
		/// Group-by never reaches here from makeItemFeed, so any other algorithm fails with an
		/// AssertionError.
		/// </summary>
		public static GroupBoundaryTester makeBoundaryTester(ForEachGroup instruction, XPathContext populationContext)
		{
			int algorithm = instruction.getAlgorithm();
			if (algorithm == ForEachGroup.GROUP_ADJACENT) {
				return new GroupAdjacentTester(instruction, populationContext);
			} else if (algorithm == ForEachGroup.GROUP_STARTING) {
				return new GroupStartingTester(instruction, populationContext);
			} else if (algorithm == ForEachGroup.GROUP_ENDING) {
				return new GroupEndingTester(instruction, populationContext);
			} else {
				throw new AssertionError("Unsupported grouping algorithm for partitioned streaming");
			}
		}

		internal class GroupByWatchMaker : WatchMaker
		{
			internal Inversion inversion;

			internal Pattern selectPattern;

			internal StreamingAdjunct selectTransmission;

			internal Expression select;

			internal ForEachGroupAdjunct adjunct;

			internal GroupByWatchMaker(ForEachGroupAdjunct adjunct, Inversion inversion, Pattern selectPattern, StreamingAdjunct selectTransmission, Expression select)
			{
				this.adjunct = adjunct;
				this.inversion = inversion;
				this.selectPattern = selectPattern;
				this.selectTransmission = selectTransmission;
				this.select = select;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				var forEachGroupParallelAction = new ForEachGroupParallelAction(watchManager, (ForEachGroup)adjunct.getExpression(), @out, context);
				if (inversion != null) {
					forEachGroupParallelAction.setInversion(inversion);
				}
				if (selectPattern != null) {
					// We can use a pattern to trigger the beginning of a group
					return new Trigger(selectPattern, forEachGroupParallelAction, context);
				}
				// Without a select pattern, the select's adjunct must be a TransmissionAdjunct or
				// this cast throws.
				return ((TransmissionAdjunct)selectTransmission).makeTransmissionFlow(watchManager, select, forEachGroupParallelAction, context);
			}
		}

		internal class PartitionWatchMaker : WatchMaker
		{
			internal Inversion inversion;

			internal Pattern selectPattern;

			internal StreamingAdjunct selectTransmission;

			internal Expression select;

			internal ForEachGroupAdjunct adjunct;

			internal PartitionWatchMaker(ForEachGroupAdjunct adjunct, Inversion inversion, Pattern selectPattern,
				StreamingAdjunct selectTransmission, Expression select)
			{
				this.adjunct = adjunct;
				this.inversion = inversion;
				this.selectPattern = selectPattern;
				this.selectTransmission = selectTransmission;
				this.select = select;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public virtual Trigger makeWatch(WatchManager watchManager, Feed @out, XPathContext context)
			{
				var forEachGroupPartitionAction = new ForEachGroupPartitionAction(watchManager, (ForEachGroup)adjunct.getExpression(), @out, context);
				if (inversion != null) {
					forEachGroupPartitionAction.setInversion(inversion);
				}
				if (selectPattern != null) {
					// We can use a pattern to trigger the beginning of a group
					return new Trigger(selectPattern, forEachGroupPartitionAction, context);
				}
				return ((TransmissionAdjunct)selectTransmission).makeTransmissionFlow(watchManager, select, forEachGroupPartitionAction, context);
			}
		}
				
		/// <summary>
		/// Buffers every item. No group can be emitted until close, when the ordinary group
		/// iterator runs over the full population.
		/// </summary>
		private class GroupedGroundedDistributedFeed : ItemFeed
		{
			private List population;

			public GroupedGroundedDistributedFeed(ForEachGroup instruction, Feed result, XPathContext context)
				: base(instruction, result, context)
			{
				population = new ArrayList();
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void processItem(Item item)
			{
				population.add(item);
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void close()
			{
				ForEachGroup instruction = (ForEachGroup)getExpression();
				// An empty population still goes through the group iterator, so the action is
				// processed for each group the iterator returns.
				Literal populationExpression = Literal.makeLiteral(SequenceExtent.makeSequenceExtent(population), instruction);
				GroupIterator groupIterator = instruction.getGroupIterator(populationExpression, getContext());
				var newContext = getContext().newContext();
				FocusIterator focus = newContext.trackFocus(groupIterator);
				newContext.setCurrentGroupIterator(groupIterator);
				// Within xsl:for-each-group there is no current template rule.
				newContext.setCurrentTemplateRule(null);
				newContext.setReceiver(getResult().getReceiver());
				while (((SequenceIterator)focus).next() != null) {
					instruction.getActionExpression().process(newContext);
				}
				base.close();
			}
		}
						
		/// <summary>
		/// Partitions items in arrival order. A group is emitted as soon as the boundary tester
		/// reports that the previous group is complete.
		/// </summary>
		private class GroupedGroundedFeed : ItemFeed
		{
			private List currentGroup;
			private int groupCounter;
			private GroupBoundaryTester boundaryTester;

			private AtomicSequence currentGroupingKey;

			public GroupedGroundedFeed(ForEachGroup instruction, Feed result, XPathContext populationContext)
				: base(instruction, result, populationContext)
			{
				currentGroup = new ArrayList();
				groupCounter = 0;
				boundaryTester = ForEachGroupAdjunct.makeBoundaryTester(instruction, populationContext);
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			private void processCompletedGroup()
			{
				// The list is empty before any item arrives, or when a boundary is reported before
				// anything was added. In that case nothing is emitted.
				if (!currentGroup.isEmpty()) {
					XPathContextMajor subcontext = getContext().newContext();
					ManualIterator focus = new ManualIterator(((Item)currentGroup.get(0)), groupCounter);
					subcontext.setCurrentIterator(focus);
					// A one-group iterator that exposes the buffered group and its key to the
					// action.
					ManualGroupIterator groupIterator = new ManualGroupIterator(((Item)currentGroup.get(0)), 1);
					groupIterator.setCurrentGroup(currentGroup);
					groupIterator.setCurrentGroupingKey(currentGroupingKey);
					subcontext.setCurrentGroupIterator(groupIterator);
					subcontext.setReceiver(ComplexContentOutputter.makeComplexContentReceiver(getReceiver(), null));
					((ForEachGroup)getExpression()).getActionExpression().process(subcontext);
				}
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void processItem(Item item)
			{
				// The item is made the context item and its position advanced before notifyItem,
				// so the tester evaluates the new item.
				ManualIterator focus = (ManualIterator)getContext().getCurrentIterator();
				focus.setContextItem(item);
				focus.incrementPosition();
				var isComplete = boundaryTester.notifyItem();
				// The finished group is flushed before this item is added, so the item opens the
				// next group.
				if (isComplete) {
					processCompletedGroup();
					currentGroup.clear();
					groupCounter++;
					if (boundaryTester is GroupAdjacentTester) {
						// The key is read after the previous group is processed, so it is attached
						// to the group this item opens.
						currentGroupingKey = ((GroupAdjacentTester)boundaryTester).getCurrentGroupingKey();
					}
				}
				currentGroup.add(item);
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public override void close()
			{
				// Emits the last group, which no later item can close.
				processCompletedGroup();
				base.close();
			}
		}

	}

}
