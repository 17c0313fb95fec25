/*
 * Streams a let expression by evaluating the bound value in full and streaming only the action.
 * getWatchMaker inverts the action and prepends a push step whose feed maker calls back into this
 * adjunct's makeItemFeed, so a BoundVariableFeed comes first in the inverted pipeline. That feed
 * evaluates the binding when it is opened and stores the result in the let's local variable slot
 * of its context. It then forwards parent-node events and items unchanged to the next feed, or
 * drops them once evaluation has failed.
 */
using System;



namespace com.weldelia.ee.stream.adjunct
{
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using Receiver = net.sf.saxon.@event.Receiver;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using Location = net.sf.saxon.expr.parser.Location;
	using Item = net.sf.saxon.om.Item;
	using Sequence = net.sf.saxon.om.Sequence;
	using XPathException = net.sf.saxon.trans.XPathException;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using FleetingParentNode = com.weldelia.ee.stream.om.FleetingParentNode;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using Terminator = com.weldelia.ee.stream.watch.Terminator;
	using Trigger = com.weldelia.ee.stream.watch.Trigger;
	using WatchMaker = com.weldelia.ee.stream.watch.WatchMaker;
	using Object = java.lang.Object;

	public class LetExpressionAdjunctB : TransmissionAdjunct
	{

		public LetExpressionAdjunctB()
		{
		}

		public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
		{
			return new LetExpressionAdjunctB.BoundVariableFeed(this, getExpression(), @out, context);
		}

		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			net.sf.saxon.expr.Expression action = ((LetExpression) getExpression()).getAction();
			// The action is what gets inverted and streamed; the bound sequence is never inverted
			// here and is evaluated eagerly by BoundVariableFeed instead.
			Inversion inversion = Inversion.invertExpression(action, forGrouping);
			Inversion prepended = inversion.copy();
			Inversion.PushAction push = new Inversion.PushAction();
			// Delegates to the adjunct so that the feed at the head of the inverted action is
			// always a BoundVariableFeed for this let expression.
			push.feedMaker = new LetExpressionAdjunctB.SelfFeedMaker(this);
			push.pushMethod = 16;
			push.streamingChildSequence = 0;
			prepended.prepend(push);
			return new LetExpressionAdjunctB.InvertedWatchMaker(this, prepended);
		}

		internal class SelfFeedMaker : Object, FeedMaker
		{
			internal LetExpressionAdjunctB adjunct;

			internal SelfFeedMaker(LetExpressionAdjunctB adjunct)
			{
				this.adjunct = adjunct;
			}

			public virtual Feed makeItemFeed(WatchManager watchManager, Feed outputStream, XPathContext context)
			{
				return adjunct.makeItemFeed(watchManager, outputStream, context);
			}
		}

		internal class InvertedWatchMaker : Object, WatchMaker
		{
			internal Inversion inversion;
			internal LetExpressionAdjunctB adjunct;

			internal InvertedWatchMaker(LetExpressionAdjunctB adjunct, Inversion inversion)
			{
				this.adjunct = adjunct;
				this.inversion = inversion;
			}

			public virtual Trigger makeWatch(WatchManager watchManager, Feed output, XPathContext context)
			{
				return inversion.getWatch(watchManager, output, context);
			}
		}

		internal class BoundVariableFeed : ItemFeed
		{
			private XPathContext context;
			internal LetExpressionAdjunctB adjunct;

			internal BoundVariableFeed(LetExpressionAdjunctB adjunct, net.sf.saxon.expr.Expression expression, Feed output, XPathContext context) : base(expression, output, context)
			{
				this.adjunct = adjunct;
				this.context = getContext();
			}

			public override void open(Terminator terminator)
			{
				Sequence val;

				base.open(terminator);
				try
				{
					// Evaluates the binding eagerly when the feed opens, so the slot is filled
					// before any item or parent-node event reaches this feed.
					val = ((LetExpression)(object)getExpression()).eval(context);
					context.setLocalVariable(((LetExpression)(object)getExpression()).getLocalSlotNumber(), val);
				}
				catch (XPathException e)
				{
					// Records the failure rather than throwing; hasFailed then turns every later
					// event into a no-op, and startSelectedParentNode returns null.
					dynamicError(e);
					return;
				}
			}

			public override Receiver startSelectedParentNode(FleetingParentNode node, Location submissionLocator)
			{
				// Returning null after a failure hands the caller no receiver, so no content of
				// the selected node is forwarded.
				return hasFailed() ? null : getResult().startSelectedParentNode(node, submissionLocator);
			}

			public override void processItem(Item item)
			{
				if (!hasFailed())
					getResult().processItem(item);
			}

			public override void endSelectedParentNode(Location submissionLocator)
			{
				if (!hasFailed())
					getResult().endSelectedParentNode(submissionLocator);
			}
		}
	}
}
