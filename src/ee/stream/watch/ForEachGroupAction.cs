/*
 * Splits a streamed sequence into groups at the boundaries a boundary tester reports, and runs the
 * grouping body once per group. Each incoming node or item is first placed in a private population
 * context so the tester can decide whether it starts a new group. When it does, the body context's
 * group iterator moves to that item and, for an adjacent-key tester, takes the group's key. A
 * consuming body gets a fresh feed per group, held in currentGroupFeed and closed when the next
 * group starts or at close. A non-consuming body is evaluated at each group start, with its items
 * pushed straight to the result. open must run before any item arrives, because it installs the
 * population iterator and builds the tester.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
namespace com.weldelia.ee.stream.watch
{
	public class ForEachGroupAction:ForEachAction
	{
		/// <summary>
		/// Built in open from the grouping expression; notifyItem takes no argument and reports
		/// whether the item just placed in populationContext starts a new group.
		/// </summary>
		private com.weldelia.ee.stream.adjunct.GroupBoundaryTester boundaryTester;

		/// <summary>
		/// Feed that receives the items of the open group in consuming mode; it stays null until
		/// the first group starts.
		/// </summary>
		private com.weldelia.ee.stream.feed.Feed currentGroupFeed;

		/// <summary>
		/// Separate minor context used only to present items to the boundary tester, so moving its
		/// position never changes what the group body sees in the body context.
		/// </summary>
		private net.sf.saxon.expr.XPathContext populationContext;
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				159, 185, 109, 
				109
			})]
		public ForEachGroupAction(WatchManager watchManager, net.sf.saxon.expr.instruct.ForEachGroup expression, com.weldelia.ee.stream.feed.Feed result, net.sf.saxon.expr.XPathContext context):base(watchManager, expression, result, context)
		{
			populationContext = context.newMinorContext();
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				80, 141, 233, 70, 108, 
				108, 108, 177, 115, 122, 
				111, 109
			})]
		private Activation startSelectedNode(com.weldelia.ee.stream.om.FleetingNode node)
		{
			net.sf.saxon.expr.XPathContext actionContext;
			
			// The outermost activation writes through the shared body context. A nested one gets
			// its own minor context with a SequenceOutputter and reserves a slot in the values
			// awaiting output, holding an empty string.
			if (getActivationStack().empty())
			{
				actionContext = getBodyContext();
			}
			else
			{
				actionContext = getBodyContext().newMinorContext();
				actionContext.setReceiver(new net.sf.saxon.@event.SequenceOutputter(getPipelineConfiguration()));
				getValuesAwaitingOutput().add(net.sf.saxon.value.StringValue.EMPTY_STRING);
			}
			// The activation stores the index of the last waiting value, so with one value queued
			// it gets index 0.
			ForEachAction.Activation activation = new ForEachAction.Activation(getValuesAwaitingOutput().size() - 1);
			activation.context = actionContext;
			activation.isDocumentNode = (node is com.weldelia.ee.stream.om.FleetingDocumentNode);
			getActivationStack().push(activation);
			return activation;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		[LineNumberTable(new byte[]
			{
				159, 191, 103, 112, 124
			})]
		public override void open(Terminator terminator)
		{
			// The base setup runs first, then the population iterator is installed before the
			// tester is built, since notifyItem receives no item and the tester is handed
			// populationContext.
			base.open(terminator);
			populationContext.setCurrentIterator(new net.sf.saxon.tree.iter.ManualIterator());
			boundaryTester = com.weldelia.ee.stream.adjunct.ForEachGroupAdjunct.makeBoundaryTester((net.sf.saxon.expr.instruct.ForEachGroup) getExpression(), populationContext);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
			{
				6, 113, 104, 108, 211
			})]
		protected internal override void makeBodyContext()
		{
			// A full new context rather than a minor one, because the cast below needs an
			// XPathContextMajor to set the group iterator; one ManualGroupIterator serves as both
			// the current iterator and the current group iterator.
			bodyContext = (getContext().newContext());
			ManualGroupIterator manualGroupIterator = new ManualGroupIterator(null, 0);
			getBodyContext().setCurrentIterator(manualGroupIterator);
			((net.sf.saxon.expr.XPathContextMajor) bodyContext).setCurrentGroupIterator(manualGroupIterator);
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		[LineNumberTable(new byte[]
			{
				27, 113, 103, 102, 108, 
				107, 102, 104, 119, 139, 
				140, 113, 103, 102, 109, 
				187, 104, 115, 123, 104, 
				105, 136, 135, 109, 236, 
				69, 176, 99, 113, 103, 
				166, 115, 141
			})]
		public override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
		{
			// Every node advances the population iterator, whether or not it starts a group, so
			// the tester sees each arrival in order.
			net.sf.saxon.tree.iter.ManualIterator manualIterator = (net.sf.saxon.tree.iter.ManualIterator) populationContext.getCurrentIterator();
			manualIterator.setContextItem(node);
			manualIterator.incrementPosition();
			int startsGroup = boundaryTester.notifyItem() ? 1 : 0;
			net.sf.saxon.tree.iter.ManualIterator manualIterator1;
			if (isActionConsuming())
			{
				if (startsGroup != 0)
				{
					// The previous group's feed is closed only if the top activation matched, but
					// that activation is popped either way, before the new one is pushed.
					if (currentGroupFeed != null)
					{
						if (((Activation) getActivationStack().peek()).matches)
						{
							currentGroupFeed.close();
						}
						getActivationStack().pop();
					}
					// The body iterator advances only on group starts, so its position counts
					// groups rather than items.
					manualIterator1 = (net.sf.saxon.tree.iter.ManualIterator) getBodyContext().getCurrentIterator();
					manualIterator1.setContextItem(node);
					manualIterator1.incrementPosition();
					// Only an adjacent-key tester supplies a grouping key; any other tester leaves
					// the earlier key in place.
					if (boundaryTester is com.weldelia.ee.stream.adjunct.GroupAdjacentTester)
					{
						((ManualGroupIterator) manualIterator1).setCurrentGroupingKey(((com.weldelia.ee.stream.adjunct.GroupAdjacentTester) boundaryTester).getCurrentGroupingKey());
					}
					ForEachAction.Activation activation1 = startSelectedNode(node);
					com.weldelia.ee.stream.feed.NoOpenOrCloseFeed noOpenOrCloseFeed = new com.weldelia.ee.stream.feed.NoOpenOrCloseFeed(getResult(),activation1.context);
					Trigger trigger = getInversion().getWatch(getWatchManager(), noOpenOrCloseFeed, activation1.context);
					// The selection result is not kept; only the trigger's action feed is used.
					trigger.getSelection();
					com.weldelia.ee.stream.feed.Feed action = trigger.getAction();
					currentGroupFeed = action;
					activation1.matches = true;
					action.open(getTerminator());
					// The new group feed's receiver is returned, so the node's content streams
					// into that group.
					return action.startSelectedParentNode(node, locationId);
				}
				return currentGroupFeed.startSelectedParentNode(node, locationId);
			}
			// Without a consuming body, the body is evaluated at each group start and its items go
			// to the result. Null is returned for every node, so no receiver takes its content,
			// and non-starting nodes add nothing.
			if (startsGroup != 0)
			{
				manualIterator1 = (net.sf.saxon.tree.iter.ManualIterator) getBodyContext().getCurrentIterator();
				manualIterator1.setContextItem(node);
				manualIterator1.incrementPosition();
				net.sf.saxon.om.SequenceIterator sequenceIterator = getAction().iterate(getBodyContext());
				com.weldelia.ee.stream.feed.ItemFeed.processItems(sequenceIterator, getResult());
			}
			return null;
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		[LineNumberTable(new byte[]
			{
				110, 113, 103, 102, 108, 
				107, 102, 104, 139, 113, 
				103, 102, 109, 150, 114, 
				122, 104, 105, 104, 109, 
				104, 98, 174, 99, 114, 
				104, 167, 115, 239, 94
			})]
		public override void processItem(net.sf.saxon.om.Item node)
		{
			// Follows the same grouping steps as startSelectedParentNode, but uses no activation:
			// the previous feed is closed unconditionally, and the new feed runs on the shared
			// body context.
			net.sf.saxon.tree.iter.ManualIterator manualIterator = (net.sf.saxon.tree.iter.ManualIterator) populationContext.getCurrentIterator();
			manualIterator.setContextItem(node);
			manualIterator.incrementPosition();
			int startsGroup = boundaryTester.notifyItem() ? 1 : 0;
			if (isActionConsuming())
			{
				if (startsGroup != 0)
				{
					if (currentGroupFeed != null)
					{
						currentGroupFeed.close();
					}
					ManualGroupIterator manualGroupIterator = (ManualGroupIterator) getBodyContext().getCurrentIterator();
					manualGroupIterator.setContextItem(node);
					manualGroupIterator.incrementPosition();
					if (boundaryTester is com.weldelia.ee.stream.adjunct.GroupAdjacentTester)
					{
						manualGroupIterator.setCurrentGroupingKey(((com.weldelia.ee.stream.adjunct.GroupAdjacentTester) boundaryTester).getCurrentGroupingKey());
					}
					com.weldelia.ee.stream.feed.NoOpenOrCloseFeed noOpenOrCloseFeed = new com.weldelia.ee.stream.feed.NoOpenOrCloseFeed(getResult(), getBodyContext());
					Trigger trigger = getInversion().getWatch(getWatchManager(), noOpenOrCloseFeed, getBodyContext());
					trigger.getSelection();
					com.weldelia.ee.stream.feed.Feed action = trigger.getAction();
					currentGroupFeed = action;
					action.open(getTerminator());
					action.processItem(node);
                }
				else
				{
					currentGroupFeed.processItem(node);
				}
            }
			else if (startsGroup != 0)
			{
				net.sf.saxon.tree.iter.ManualIterator manualIterator1 = (net.sf.saxon.tree.iter.ManualIterator) getBodyContext().getCurrentIterator();
				manualIterator1.setContextItem(node);
				manualIterator1.incrementPosition();
				net.sf.saxon.om.SequenceIterator sequenceIterator = getAction().iterate(getBodyContext());
				com.weldelia.ee.stream.feed.ItemFeed.processItems(sequenceIterator, getResult());
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		[LineNumberTable(new byte[]
			{
				160, 121, 127, 0, 238, 
				92
			})]
		public override void endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId)
		{
			// Forwarded only when a group feed exists and the top activation is marked as
			// matching, the same test used before closing a feed on a new group.
			if (currentGroupFeed != null && ((Activation) getActivationStack().peek()).matches)
			{
				currentGroupFeed.endSelectedParentNode(locationId);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[]
			{
				"net.sf.saxon.trans.XPathException"
			})]
		[LineNumberTable(new byte[]
			{
				160, 154, 104, 139, 104
			})]
		public override void close()
		{
			// The last group's feed is still open here, since only a new group start closes it, so
			// it is closed before the base cleanup.
			if (currentGroupFeed != null)
			{
				currentGroupFeed.close();
			}
			base.close();
		}
	}

 
}
