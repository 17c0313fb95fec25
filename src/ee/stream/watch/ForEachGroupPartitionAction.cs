/*
 * Evaluates a grouping instruction over a stream, splitting the incoming items into groups as the
 * boundary tester reports each group start. When the action consumes the stream, startNewGroup
 * builds a feed for each group from the inversion's trigger, and items and element start and end
 * events are forwarded to it. Otherwise the action expression is evaluated once per group-starting
 * item and its items go straight to the result. open must run before any item arrives, since it
 * builds the body context and the boundary tester. Each group runs inside a grouping scope of the
 * watch manager, which is ended when the next group starts or on close.
 */
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.adjunct;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.functions;
using net.sf.saxon.pattern;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.value;
using System;
using System.Collections.Generic;
using java.lang;
namespace com.weldelia.ee.stream.watch
{
	
	
	public class ForEachGroupPartitionAction : ItemFeed
	{
		/// <summary>
		/// Context for the group body; one ManualGroupIterator is both its current iterator and its
		/// current-group iterator, so group position and group members are tracked together.
		/// </summary>
		protected internal XPathContext bodyContext;
		private WatchManager watchManager;
		private GroupBoundaryTester boundaryTester;
		private Feed currentGroupFeed;
		/// <summary>
		/// Minor context whose manual iterator holds each population item while the boundary tester
		/// judges it; it counts population items, while bodyContext counts groups.
		/// </summary>
		private XPathContext populationContext;
		private Expression action;
		private Inversion inversion;
		/// <summary>
		/// Chooses between forwarding items to a per-group feed and evaluating the action once per
		/// group start.
		/// </summary>
		private bool actionIsConsuming;
		private SequenceWriter sequenceWriter;
		/// <summary>
		/// Starts true and is cleared in open, so close before open ends no scope; set again on
		/// close so a second close only reaches base.close.
		/// </summary>
		private bool closed;
		private java.util.List currentGroupWatches;
		/// <summary>
		/// Set when the group's selection matches the whole current group; element starts of
		/// non-initial members are then also passed to the group feed.
		/// </summary>
		public bool feedAppliesToWholeGroup;
		/// <summary>
		/// Records whether the last element start was forwarded, so its end is forwarded too.
		/// </summary>
		private bool closeAtEndElement;
		/// <summary>
		/// Last parent node seen in the population; SelectionFilter matches items beneath it.
		/// </summary>
		private NodeInfo anchorNode;
		/// <summary>
		/// Watch registered with the manager for an ancestor-qualified selection; removed when the
		/// next group starts.
		/// </summary>
		private com.weldelia.ee.stream.watch.Watch thisGroupWatch;
		private WatchManager.GroupingScope currentGroupingScope;

		public ForEachGroupPartitionAction(WatchManager watchManager, ForEachGroup expression, Feed result, XPathContext context):base(expression, result, context)
		{
			this.closed = true;
			this.feedAppliesToWholeGroup = false;
			this.thisGroupWatch = null;
			this.currentGroupingScope = null;
			this.watchManager = watchManager;
			this.action = expression.getActionExpression();
			this.actionIsConsuming = Streamability.getSweep(this.action) == Sweep.CONSUMING;
			this.populationContext = context.newMinorContext();
		}
		
		public virtual void setInversion(Inversion inversion)
		{
			this.inversion = inversion;
		}

		protected internal virtual void  makeBodyContext()
		{
			// The cast below relies on newContext returning a major context; the iterator starts
			// empty at position 0.
			this.bodyContext = this.getContext().newContext();
			ManualGroupIterator iter = new ManualGroupIterator(null, 0);
			this.bodyContext.setCurrentIterator(iter);
			((XPathContextMajor) this.bodyContext).setCurrentGroupIterator(iter);
		}

		private void  startNewGroup(Item firstItem)
		{
			// For the first group there is no previous scope or feed to end.
			if (this.currentGroupFeed != null)
			{
				this.watchManager.endGroupingScope(this.currentGroupingScope);
				this.watchManager.stopCapturingGroupingWatches(this.currentGroupingScope);
				this.currentGroupFeed.close();
			}
			if (this.thisGroupWatch != null)
			{
				this.watchManager.removeWatch(this.thisGroupWatch);
			}
			// Watches created while this group's feed is built are captured into the new scope and
			// read back below.
			this.currentGroupingScope = this.watchManager.startGroupingScope();
			this.watchManager.startCapturingGroupingWatches(this.currentGroupingScope);
			// Position goes from 0 to 1 on the first group, so it numbers the groups from 1.
			ManualIterator cgi = (ManualGroupIterator) this.bodyContext.getCurrentIterator();
			cgi.setContextItem(firstItem);
			cgi.incrementPosition();
			((ManualGroupIterator) cgi).startNewCurrentGroup(firstItem);
			// A grouping key is set only when the tester is a GroupAdjacentTester.
			if (this.boundaryTester is GroupAdjacentTester)
			{
				((ManualGroupIterator) cgi).setCurrentGroupingKey(((GroupAdjacentTester) this.boundaryTester).getCurrentGroupingKey());
			}
			// A streamed node gets a feed built from the inversion's trigger; other items go to
			// the feed that handles the current-group call.
			if (firstItem is FleetingNode)
			{
				Feed feedToClose = new NoOpenOrCloseFeed(this.getResult(), this.bodyContext);
				Trigger watch = this.getInversion().getWatch(this.watchManager, feedToClose, this.bodyContext);
				Pattern selection = watch.getSelection();
				Feed actionFeed = watch.getAction();
				if (selection.matchesCurrentGroup())
				{
					this.feedAppliesToWholeGroup = true;
				}
				bool registered = false;
				// An anchor pattern takes the action feed unfiltered; any other pattern wraps it
				// in a FilteringFeed that tests each item with SelectionFilter.
				if (selection is AnchorPattern)
				{
					this.currentGroupFeed = actionFeed;
				}
				else
				{
					FilteringFeed.Filter filter = new SelectionFilter(this, selection);

					this.currentGroupFeed = new FilteringFeed(actionFeed, this.getContext(), filter);
					if (selection is AncestorQualifiedPattern)
					{
						this.watchManager.addWatch(watch, true);
						registered = true;
						this.thisGroupWatch = watch;
					}
				}
				// A feed registered as a watch is not opened here.
				if (!registered)
				{
					this.currentGroupFeed.open(this.getTerminator());
				}
			}
			else
			{
				this.currentGroupFeed = new NoOpenOrCloseFeed(this.findCurrentGroupFeed(), this.bodyContext);
				this.currentGroupFeed.open(this.getTerminator());
			}
			// Keeps the captured watches for reanchoring in startSelectedParentNode.
			this.currentGroupWatches = this.currentGroupingScope.watches;
			this.currentGroupingScope.isActive = false;
		}
		
		/// <summary>
		/// On a group start, advances the body iterator to the item and evaluates the action at
		/// once into the result; items that start no group are dropped.
		/// </summary>
		private void  maybeStartNewGroup(Item node, bool notify)
		{
			if (notify)
			{
				ManualIterator iter = (ManualIterator) this.bodyContext.getCurrentIterator();
				iter.setContextItem(node);
				iter.incrementPosition();
				SequenceIterator iter2 = this.action.iterate(this.bodyContext);
				ItemFeed.processItems(iter2, this.getResult());
			}
		}

		protected internal virtual Inversion getInversion()
		{
			return this.inversion;
		}
		
		/// <summary>
		/// Walks down the chain of ItemFeeds through getResult until the one whose expression is a
		/// current-group call, or a feed that is not an ItemFeed, and returns that feed.
		/// </summary>
		private Feed findCurrentGroupFeed()
		{
			NoOpenOrCloseFeed n = new NoOpenOrCloseFeed(this.getResult(), this.bodyContext);
			Trigger trigger = this.getInversion().getWatch(this.watchManager, n, this.bodyContext);
			Feed currentGroupHandler = trigger.getAction();
			while (currentGroupHandler is ItemFeed && !(((ItemFeed) currentGroupHandler).getExpression() is CurrentGroupCall))
			{
				currentGroupHandler = ((ItemFeed) currentGroupHandler).getResult();
			}
			return currentGroupHandler;
		}
		
		public override SequenceReceiver getReceiver()
		{
			// Built once around this feed and reused.
			if (this.sequenceWriter == null)
			{
				this.sequenceWriter = new StreamingSequenceWriter(this.getPipelineConfiguration(), this);
			}
			return this.sequenceWriter;
		}
		
		public override void  open(Terminator terminator)
		{
			// Order matters: the base is opened, then the body context, then a fresh population
			// iterator that the boundary tester is built against.
			base.open(terminator);
			this.makeBodyContext();
			this.populationContext.setCurrentIterator(new ManualIterator());
			this.boundaryTester = ForEachGroupAdjunct.makeBoundaryTester((ForEachGroup) this.getExpression(), this.populationContext);
			this.closed = false;
		}
		
		public override Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
		{
			ManualIterator cpi = (ManualIterator) this.populationContext.getCurrentIterator();
			cpi.setContextItem(node);
			cpi.incrementPosition();
			this.anchorNode = node;
			bool notify = this.boundaryTester.notifyItem();
			// A group-starting element opens a new group and its start is forwarded, so its end is
			// forwarded too.
			if (this.actionIsConsuming)
			{
				if (notify)
				{
					this.startNewGroup(node);
					this.closeAtEndElement = true;
					return this.currentGroupFeed.startSelectedParentNode(node, locationId);
				}
				((ManualGroupIterator) this.bodyContext.getCurrentGroupIterator()).appendToCurrentGroup(node);
				com.weldelia.ee.stream.watch.Watch w;
				for (java.util.Iterator i = this.currentGroupWatches.iterator(); i.hasNext(); )
				{
					w = (com.weldelia.ee.stream.watch.Watch) i.next();
					if (w is Trigger && ((Trigger) w).isMatchCurrentGroup())
					{
						w.setAnchorNode(node);
					}
				}
				this.closeAtEndElement = this.feedAppliesToWholeGroup;
				if (this.feedAppliesToWholeGroup)
				{
					return this.currentGroupFeed.startSelectedParentNode(node, locationId);
				}
				return null;
			}
			else
			{
				maybeStartNewGroup(node, notify);
				return null;
			}
		}

		/// <summary>
		/// Returns 1 when the selection matches the item beneath the outer action's anchor node,
		/// read at match time, else 0.
		/// </summary>
		internal class SelectionFilter : java.lang.Object, FilteringFeed.Filter
		{
			internal Pattern selection;
			internal ForEachGroupPartitionAction outer;

			internal SelectionFilter(ForEachGroupPartitionAction outer, Pattern selection)
			{
				this.outer = outer;
				this.selection = selection;
			}

			public virtual int matches(Item item, int depth)
			{
				bool isSelected = this.selection.matchesBeneathAnchor((NodeInfo) item,
																	  this.outer.anchorNode,
																	  this.outer.bodyContext);
				return isSelected ? 1 : 0;
			}
		}
		
		public override void  processItem(Item node)
		{
			ManualIterator cpi = (ManualIterator) this.populationContext.getCurrentIterator();
			cpi.setContextItem(node);
			cpi.incrementPosition();
			bool notify = this.boundaryTester.notifyItem();
			// Every item, group start or not, goes to the current group's feed, after any new
			// group is opened.
			if (this.actionIsConsuming)
			{
				if (notify)
				{
					this.startNewGroup(node);
				}
				this.currentGroupFeed.processItem(node);
			}
			else
			{
				maybeStartNewGroup(node, notify);
			}
		}
		
		public override void  endSelectedParentNode(Location locationId)
		{
			if (this.currentGroupFeed != null && this.closeAtEndElement)
			{
				this.currentGroupFeed.endSelectedParentNode(locationId);
			}
		}
		
		/// <summary>
		/// Ends the last group's scope and closes its feed once; skipped when no group was started.
		/// </summary>
		public override void  close()
		{
			if (this.currentGroupFeed != null && !this.closed)
			{
				this.closed = true;
				this.watchManager.endGroupingScope(this.currentGroupingScope);
				this.watchManager.stopCapturingGroupingWatches(this.currentGroupingScope);
				this.currentGroupFeed.close();
			}
			base.close();
		}
	}
}
