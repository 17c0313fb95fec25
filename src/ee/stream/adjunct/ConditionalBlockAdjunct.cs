/*
 * Streams a conditional block, whose children may be on-empty or on-non-empty expressions, by
 * treating one child as the consuming one and evaluating the others around it. The adjunct finds
 * the consuming child index and builds a ConditionalBlockFeed. The feed evaluates children before
 * that index in open, receives the consuming child's streamed items through processItem and
 * startSelectedParentNode, and evaluates the children after it in close. One empty flag, shared by
 * every path, records whether significant output has been written yet. On-non-empty children wait
 * in a list until that flag clears, and on-empty children wait until close, where they run only if
 * it never cleared.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using Type = System.Type;

namespace com.weldelia.ee.stream.adjunct
{


	/// <summary>
	/// This class is an adjunct to a ConditionalBlock. It provides all methods
	/// relating to streaming.
	/// </summary>
	[Implements(new string[]{"com.weldelia.ee.stream.feed.FeedMaker"})]
	public class ConditionalBlockAdjunct : TransmissionAdjunct, FeedMaker
	{
		// Index of the consuming child, -1 until findConsumingArg sets it; the current value is
		// passed back in on each call and replaced with the returned one.
		private int consumingArg;

		[LineNumberTable(new byte[]{159, 172, 136})]
		public ConditionalBlockAdjunct()
		{
			this.consumingArg = -1;
		}

		[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{159, 131, 162, 119}), MethodImpl(MethodImplOptions.NoInlining)]
		public override WatchMaker getWatchMaker( bool forGrouping)
		{
			// Refreshes the consuming index before the base class builds the watch maker.
			this.consumingArg = StreamingAdjunct.findConsumingArg(this.getExpression(), this.consumingArg);
			return base.getWatchMaker(forGrouping);
		}

		[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{160, 140, 119}), MethodImpl(MethodImplOptions.NoInlining)]
		public override Feed makeItemFeed( WatchManager watchManager,  Feed @out,  XPathContext context)
		{
			// Computed here as well, so the feed gets a set index even if getWatchMaker has not
			// been called.
			this.consumingArg = StreamingAdjunct.findConsumingArg(this.getExpression(), this.consumingArg);
			return new ConditionalBlockAdjunct.ConditionalBlockFeed((ConditionalBlock)base.getExpression(), this.consumingArg, @out, context);
		}

		// Wraps the downstream result feed: items passed through are forwarded, and sibling
		// children are written before or after them depending on whether output is still empty.
		public class ConditionalBlockFeed : ItemFeed
		{
			internal int consumingArg;

			/// <summary>
			/// Starts true; cleared by a significant item, a selected parent node, or flushed
			/// tentative content.
			/// </summary>
			internal bool empty;

			/// <summary>
			/// When the consuming child is itself an on-empty child, close resets empty, so that
			/// child's own output does not count as content for the children after it.
			/// </summary>
			private bool consumingArgIsOnEmpty;

			/// <summary>
			/// On-empty children met while empty; evaluated at close only if empty still holds
			/// then.
			/// </summary>
			[Signature("Ljava/util/List<Lnet/sf/saxon/expr/instruct/OnEmptyExpr;>;")]
			internal List emptyPendingList;

			/// <summary>
			/// On-non-empty children met while empty; evaluated once output turns non-empty.
			/// </summary>
			[Signature("Ljava/util/List<Lnet/sf/saxon/expr/instruct/OnNonEmptyExpr;>;")]
			internal List nonEmptyPendingList;

			/// <summary>
			/// Items held back until significant following output arrives; null until
			/// addTentativeContent first adds one.
			/// </summary>
			[Signature("Ljava/util/List<Lnet/sf/saxon/om/Item;>;")]
			internal List tentativeContent;

			[LineNumberTable(11), Signature("(Lnet/sf/saxon/expr/instruct/ConditionalBlock;ILcom/weldelia/ee/stream/feed/Feed;Lnet/sf/saxon/expr/XPathContext;)V"), MethodImpl(MethodImplOptions.NoInlining)]
			public ConditionalBlockFeed( ConditionalBlock exp, int arg,  Feed result,  XPathContext context) : base(exp, result, context)
			{
				empty = true;
				consumingArgIsOnEmpty = false;
				emptyPendingList = new java.util.ArrayList();
				nonEmptyPendingList = new java.util.ArrayList();
				this.tentativeContent = null;
				this.consumingArg = arg;
				// The arg value must be a valid child index of exp for this lookup.
				this.consumingArgIsOnEmpty = exp.getChildExpression(arg) is OnEmptyExpr;
			}

			public virtual bool isEmpty()
			{
				return this.empty;
			}

			[LineNumberTable(21), MethodImpl(MethodImplOptions.NoInlining)]
			public virtual void addTentativeContent( Item item)
			{
				if (this.tentativeContent == null)
				{
					this.tentativeContent = new ArrayList();
				}
				this.tentativeContent.add(item);
			}

			/// <summary>
			/// Writes held items to out and marks the feed non-empty, then evaluates every pending
			/// on-non-empty child to the result feed; the pending children run even when nothing
			/// was held.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{115, 117, 127, 1, 103, 98, 103, 135, 127, 1, 119, 98}), MethodImpl(MethodImplOptions.NoInlining)]
			private void flushTentativeContent( Feed @out)
			{
				if (this.tentativeContent != null && !this.tentativeContent.isEmpty())
				{
					Iterator iterator = this.tentativeContent.iterator();
					while (true)
					{
						if (!iterator.hasNext())
						{
							break;
						}
						Item item = (Item)iterator.next();
						@out.processItem(item);
					}
					this.tentativeContent = null;
					this.empty = false;
				}
				Iterator pendingIterator = this.nonEmptyPendingList.iterator();
				while (true)
				{
					if (!pendingIterator.hasNext())
					{
						break;
					}
					Expression expression = (Expression)pendingIterator.next();
					ItemFeed.processItems(expression.iterate(this.getContext()), this.getResult());
				}
			}

			/// <summary>
			/// Handles each item of a child before the consuming one: the first significant item
			/// clears empty and writes the pending on-non-empty children ahead of that item.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{56, 113, 103, 127, 1, 109, 103, 130, 105}), Modifiers(Modifiers.Private), MethodImpl(MethodImplOptions.NoInlining)]
			private void processPrecedingItem( Feed feed,  Item item)
			{
				if (this.empty && this.isSignificant(item))
				{
					this.empty = false;
					Iterator iterator = this.nonEmptyPendingList.iterator();
					while (true)
					{
						if (!iterator.hasNext())
						{
							break;
						}
						OnNonEmptyExpr onNonEmptyExpression = (OnNonEmptyExpr)iterator.next();
						ItemFeed.processItems(onNonEmptyExpression.iterate(this.getContext()), feed);
					}
				}
				feed.processItem(item);
			}

			/// <summary>
			/// For children after the consuming one, the first significant item flushes held
			/// content and pending on-non-empty children before the item itself is written.
			/// </summary>
			[LineNumberTable(97), Modifiers(Modifiers.Private), Throws(new string[]{"net.sf.saxon.trans.XPathException"}), MethodImpl(MethodImplOptions.NoInlining)]
			private void processFollowingItem( Feed feed,  Item item)
			{
				if (this.empty && this.isSignificant(item))
				{
					this.flushTentativeContent(feed);
					this.empty = false;
				}
				feed.processItem(item);
			}

			/// <summary>
			/// Significance is decided by SignificantItemDetector; only significant items clear
			/// empty here.
			/// </summary>
			[LineNumberTable(new byte[]{97, 105, 103, 135, 105}), Modifiers(Modifiers.Private), Throws(new string[]{"net.sf.saxon.trans.XPathException"}), MethodImpl(MethodImplOptions.NoInlining)]
			private bool isSignificant(Item value)
			{
				return SignificantItemDetector.isSignificant(value);
			}

			/// <summary>
			/// Reached through FlushTentativeContentAction, so the receiver from getReceiver can
			/// trigger a flush to the result feed.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(160), MethodImpl(MethodImplOptions.NoInlining)]
			private void flushTentativeContentToResult()
			{
				this.flushTentativeContent(this.getResult());
			}

			/// <summary>
			/// Runs before streamed input and evaluates children 0 to consumingArg-1 in order.
			/// Example: children [N, P, C], N on-non-empty, P plain, C consuming at index 2: N is
			/// deferred because empty is true, and if P yields a significant item, N's output is
			/// written just before that item.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{38, 103, 108, 103, 110, 104, 104, 107, 148, 104, 104, 148, 110, 104, 130, 253, 50, 233, 90}), MethodImpl(MethodImplOptions.NoInlining)]
			public override void open( Terminator terminator)
			{
				base.open(terminator);
				ConditionalBlock conditionalBlock = (ConditionalBlock)this.getExpression();
				Feed result = this.getResult();
				for (int i = 0; i < this.consumingArg; i++)
				{
					Expression child = conditionalBlock.getChildExpression(i);
					if (child is OnEmptyExpr)
					{
						if (this.empty)
						{
							this.emptyPendingList.add((OnEmptyExpr)child);
						}
					}
					else if (child is OnNonEmptyExpr)
					{
						if (!this.empty)
						{
							SequenceIterator iterator = child.iterate(this.getContext());
							ItemFeed.processItems(iterator, result);
						}
						else
						{
							this.nonEmptyPendingList.add((OnNonEmptyExpr)child);
						}
					}
					else
					{
						// Plain children are evaluated fully, each item going through
						// processPrecedingItem so it can clear empty.
						child.iterate(this.getContext()).forEachOrFail(new ConditionalBlockAdjunct.ConditionalBlockFeed.PrecedingItemConsumer(this, result));
					}
					
				}
			}

			/// <summary>
			/// Runs after streamed input: evaluates children after consumingArg in order, then
			/// every pending on-empty child if nothing significant was written, and finally closes
			/// the result feed.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{76, 168, 135, 108, 103, 117, 104, 104, 107, 148, 104, 104, 148, 185, 253, 51, 233, 86, 104, 127, 5, 111, 104, 130, 104}), MethodImpl(MethodImplOptions.NoInlining)]
			public override void close()
			{
				if (this.consumingArgIsOnEmpty)
				{
					this.empty = true;
				}
				ConditionalBlock conditionalBlock = (ConditionalBlock)this.getExpression();
				Feed result = this.getResult();
				// Bounded by size(), so when the consuming child is last this loop does nothing.
				for (int i = this.consumingArg + 1; i < conditionalBlock.size(); i++)
				{
					Expression child = conditionalBlock.getChildExpression(i);
					if (child is OnEmptyExpr)
					{
						if (this.empty)
						{
							this.emptyPendingList.add((OnEmptyExpr)child);
						}
					}
					else if (child is OnNonEmptyExpr)
					{
						if (!this.empty)
						{
							ItemFeed.processItems(child.iterate(this.getContext()), this.getResult());
						}
						else
						{
							this.nonEmptyPendingList.add((OnNonEmptyExpr)child);
						}
					}
					else
					{
						child.iterate(this.getContext()).forEachOrFail(new ConditionalBlockAdjunct.ConditionalBlockFeed.FollowingItemConsumer(this, result));
					}
					
				}
				// The pending list holds on-empty children met both in open and in the loop above.
				if (this.empty)
				{
					Iterator iterator = this.emptyPendingList.iterator();
					while (true)
					{
						if (!iterator.hasNext())
						{
							break;
						}
						OnEmptyExpr expression = (OnEmptyExpr)iterator.next();
						ItemFeed.processItems(expression.iterate(this.getContext()), result);
					}
				}
				result.close();
			}

			/// <summary>
			/// Receives the consuming child's streamed items, with the same emptiness logic as
			/// processPrecedingItem but always writing to the result feed.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{160, 73, 113, 103, 127, 1, 109, 108, 130, 110}), Signature("(Lnet/sf/saxon/om/Item<*>;)V"), MethodImpl(MethodImplOptions.NoInlining)]
			public override void processItem( Item item)
			{
				if (this.empty && this.isSignificant(item))
				{
					this.empty = false;
					Iterator iterator = this.nonEmptyPendingList.iterator();
					while (true)
					{
						if (!iterator.hasNext())
						{
							break;
						}
						OnNonEmptyExpr onNonEmptyExpression = (OnNonEmptyExpr)iterator.next();
						ItemFeed.processItems(onNonEmptyExpression.iterate(this.getContext()), this.getResult());
					}
				}
				this.getResult().processItem(item);
			}

			/// <summary>
			/// A selected parent node counts as content without a significance check, so pending
			/// on-non-empty output is written before the node starts.
			/// </summary>
			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{160, 98, 104, 103, 127, 1, 109, 108, 130}), MethodImpl(MethodImplOptions.NoInlining)]
			public override Receiver startSelectedParentNode( FleetingParentNode node,  Location locationId)
			{
				if (this.empty)
				{
					this.empty = false;
					Iterator iterator = this.nonEmptyPendingList.iterator();
					while (true)
					{
						if (!iterator.hasNext())
						{
							break;
						}
						OnNonEmptyExpr onNonEmptyExpression = (OnNonEmptyExpr)iterator.next();
						ItemFeed.processItems(onNonEmptyExpression.iterate(this.getContext()), this.getResult());
					}
				}
				return this.getResult().startSelectedParentNode(node, locationId);
			}

			[Throws(new string[]{"net.sf.saxon.trans.XPathException"}), LineNumberTable(new byte[]{160, 118, 110}),MethodImpl(MethodImplOptions.NoInlining)]
			public override void endSelectedParentNode( Location locationId)
			{
				// Leaves empty alone, since starting the node already cleared it.
				this.getResult().endSelectedParentNode(locationId);
			}

			/// <summary>
			/// Wraps the base receiver in a SignificantItemDetector, handing it an action that
			/// flushes tentative content to the result feed.
			/// </summary>
			[LineNumberTable(245), MethodImpl(MethodImplOptions.NoInlining)]
			public override Receiver getReceiver()
			{
				return new SignificantItemDetector(base.getReceiver(), new ConditionalBlockAdjunct.ConditionalBlockFeed.FlushTentativeContentAction(this));
			}

			/// <summary>
			/// Adapter that lets forEachOrFail route each item of a preceding child to
			/// processPrecedingItem with a fixed target feed.
			/// </summary>
			internal sealed class PrecedingItemConsumer : ItemConsumer
			{
				private readonly ConditionalBlockAdjunct.ConditionalBlockFeed owner;

				private readonly Feed feed;

				internal PrecedingItemConsumer( ConditionalBlockAdjunct.ConditionalBlockFeed owner,  Feed feed)
				{
					this.owner = owner;
					this.feed = feed;
				}

				public void accept( Item value)
				{
					this.owner.processPrecedingItem(this.feed, value);
				}
			}

			/// <summary>
			/// Same adapter for children after the consuming one, routing to processFollowingItem.
			/// </summary>
			internal sealed class FollowingItemConsumer : ItemConsumer
			{
				private readonly ConditionalBlockAdjunct.ConditionalBlockFeed owner;

				private readonly Feed feed;

				internal FollowingItemConsumer( ConditionalBlockAdjunct.ConditionalBlockFeed owner,  Feed feed)
				{
					this.owner = owner;
					this.feed = feed;
				}

				public void accept( Item value)
				{
					this.owner.processFollowingItem(this.feed, value);
				}
			}

			/// <summary>
			/// Action given to SignificantItemDetector; running it flushes tentative content and
			/// pending on-non-empty children to the result feed.
			/// </summary>
			internal sealed class FlushTentativeContentAction : net.sf.saxon.om.Action
			{
				private readonly ConditionalBlockAdjunct.ConditionalBlockFeed owner;

				internal FlushTentativeContentAction( ConditionalBlockAdjunct.ConditionalBlockFeed owner)
				{
					this.owner = owner;
				}

				public void doAction()
				{
					this.owner.flushTentativeContentToResult();
				}
			}
		}
	}
}
