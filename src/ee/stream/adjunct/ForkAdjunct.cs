using System;
using System.Collections;
using System.Collections.Generic;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.style;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using com.weldelia.ee.trans;
using net.sf.saxon.trans.rules;
namespace com.weldelia.ee.stream.adjunct
{
	using FleetingParentNode = com.weldelia.ee.stream.om.FleetingParentNode;
	using CopyOfFeed = com.weldelia.ee.stream.feed.CopyOfFeed;
	using Feed = com.weldelia.ee.stream.feed.Feed;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using WatchMaker = com.weldelia.ee.stream.watch.WatchMaker;
	using EventBuffer = net.sf.saxon.@event.EventBuffer;
	using Location = net.sf.saxon.expr.parser.Location;
	using AnchorPattern = net.sf.saxon.pattern.AnchorPattern;
	using XPathException = net.sf.saxon.trans.XPathException;

	/// <summary>
	/// Adjunct class to xsl:fork. The instruction is streamable if at most one of its branches
	/// returns streamed nodes, and no branch is roaming or free-ranging.
	/// 
	/// At evaluation time, each consuming branch is inverted and run as a watch over the
	/// streamed input, while other branches are evaluated directly. The output of every branch
	/// is written to its own event buffer, and the buffers are replayed in order when the
	/// feed is closed.
	/// </summary>
	public class ForkAdjunct : StreamingAdjunct
	{

		/// <summary>
		/// One slot per branch, in operand order; null for a branch that does not consume, so
		/// indexes line up with the buffers built in ForkFeed.open.
		/// </summary>
		private Inversion[] actionInversions;

		/// <summary>
		/// Compute and return the streamability analysis of the xsl:fork instruction.
		/// If a branch is roaming or free-ranging, or more than one branch returns streamed
		/// nodes, the instruction is not streamable. If exactly one branch returns streamed
		/// nodes, its posture and sweep are returned; otherwise the result is grounded and consuming.
		/// </summary>
		/// <param name="contextInfo">contextInfo holds information that supports computing
		///                    the streamability analysis, namely whether this is a streamed
		///                    document, and the current saxon:stream binding.</param>
		/// <param name="reasons">If the expression is not streamable, one or more reasons explaining why.
		///                 May be null</param>
		/// <returns>the computed posture and sweep of the instruction</returns>
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, java.util.List reasons)
		{
			Fork f = (Fork)getExpression();
			if (f.getSize() == 0)
			{
				// A fork with no branches reads nothing and returns nothing.
				return PostureAndSweep.GROUNDED_AND_MOTIONLESS;
			}
			PostureAndSweep found = null;
			java.util.Iterator children = f.operands().iterator();
			while (children.hasNext())
			{
				Operand o = (Operand)children.next();
				PostureAndSweep childPosture = Streamability.getStreamability(o.getChildExpression(), contextInfo, reasons);
				// One roaming or free-ranging branch makes the whole fork non-streamable, whatever
				// the other branches do.
				if (childPosture.getPosture() == Posture.ROAMING || childPosture.getSweep() == Sweep.FREE_RANGING)
				{
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
				else if (childPosture.getPosture() != Posture.GROUNDED && childPosture.getSweep() != Sweep.MOTIONLESS)
				{
					// A second branch returning streamed nodes would need two simultaneous
					// positions in the stream, so the fork is rejected.
					if (found != null)
					{
						if (reasons != null)
							reasons.add("At most one branch of the xsl:fork may return streamed nodes");
						return PostureAndSweep.ROAMING_AND_FREE_RANGING;
					}
					found = childPosture;
				}
				else if (childPosture.getPosture() != Posture.GROUNDED)
				{
					// Reached only when the sweep is motionless but the posture is not grounded;
					// such a branch is rejected as well.
					return PostureAndSweep.ROAMING_AND_FREE_RANGING;
				}
			}
			if (found != null)
			{
				return found;
			}
			else
			{
				// With no branch returning streamed nodes, the fork is still treated as consuming,
				// because its branches together take one pass over the input.
				return new PostureAndSweep(Posture.GROUNDED, Sweep.CONSUMING);
			}
		}

		/// <summary>
		/// Get a WatchMaker that creates the watch for this xsl:fork instruction. On first use,
		/// each consuming branch is inverted, and the inversions are retained for later use.
		/// </summary>
		/// <param name="forGrouping">true if the watch is needed for grouping</param>
		/// <returns>
		/// A WatchMaker object that can be used to create the necessary Watch objects. </returns>
		/// <exception cref="XPathException"> </exception>
		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			Fork f = (Fork)getExpression();
			// Inversions are built once and reused by every watch this adjunct makes, so the
			// forGrouping value of the first call is the one kept.
			if (actionInversions == null)
			{
				actionInversions = new Inversion[f.getSize()];
				int i = 0;
				java.util.Iterator children = f.operands().iterator();
				while (children.hasNext())
				{
					Operand child = (Operand)children.next();
					// Only consuming branches are inverted; ForkFeed.open checks the same sweep
					// test, so each non-null slot matches a branch that is run as a watch.
					if (Streamability.getSweep(child.getChildExpression()) == Sweep.CONSUMING)
					{
						Expression e = child.getChildExpression();
						actionInversions[i] = Inversion.invertExpression(e, forGrouping);
					}
					else
					{
						actionInversions[i] = null;
					}
					i++;
				}

			}
			return new ForkWatchMaker(this);
		}

		/// <summary>
		/// The anchor pattern makes the trigger fire at the start of the streamed input, where the
		/// fork's feed is opened.
		/// </summary>
		private Trigger MakeWatch(WatchManager manager, Feed @out, XPathContext context) =>
			new Trigger(AnchorPattern.getInstance(), new ForkFeed(this, getExpression(), @out, context, manager),context);


		private sealed class ForkWatchMaker : WatchMaker
		{
			private readonly ForkAdjunct adjunct;

			internal ForkWatchMaker(ForkAdjunct adjunct)
			{
				this.adjunct = adjunct;
			}

			public Trigger makeWatch(WatchManager manager, Feed @out, XPathContext context)
			{
				return adjunct.MakeWatch(manager, @out, context);
			}
		}


		/// <summary>
		/// Feed that writes the items it receives to an event buffer
		/// </summary>
		public sealed class FeedToEventBuffer : ItemFeed
		{
			internal EventBuffer buffer;
			internal Feed notifyOnFailure;

			/// <summary>
			/// The downstream feed is passed both as the base feed and as the target to be told
			/// when this buffer fails.
			/// </summary>
			public FeedToEventBuffer(EventBuffer buffer, Feed notifyOnFailure, XPathContext context) : base(notifyOnFailure, context)
			{
				this.buffer = buffer;
				this.notifyOnFailure = notifyOnFailure;
			}

			public override Receiver getReceiver() => buffer;

			public override void open(Terminator terminator)
			{
				// do nothing
			}

			public override void processItem(Item item)
			{
				// Once the feed has failed, items are dropped rather than buffered.
				if (!hasFailed())
				{
					buffer.append(item);
				}
			}

			public override void close()
			{
				if (!hasFailed())
				{
					buffer.close();
				}
			}

			/// <summary>
			/// Make the buffer available to the client
			/// </summary>
			/// <returns>the buffer in use by this feed</returns>

			public EventBuffer EventBuffer => buffer;

			public override void setHasFailed()
			{
				// Failure is passed up to the fork's feed, so that its close skips replaying all
				// the buffers.
				if (notifyOnFailure is ItemFeed ifeed)
				{
					ifeed.setHasFailed();
				}
			}

		}


		internal class ForkFeed : ItemFeed
		{


			internal WatchManager watchManager;
			internal EventBuffer[] writers;
			private ForkAdjunct outer;

			/// <summary>
			/// Create a feed for an xsl:fork instruction
			/// </summary>
			/// <param name="select">the xsl:fork instruction</param>
			/// <param name="out"> the output feed </param>
			/// <param name="context"> the run-time context at the point where streaming starts </param>
			/// <param name="manager"> the watch manager that manages the stream </param>

			public ForkFeed(ForkAdjunct outer, Expression select, Feed @out, XPathContext context, WatchManager manager) : base(select, @out, context)
			{
				this.watchManager = manager;
				this.outer = outer;
			}

			/// <summary>
			/// Open the Feed. This method is called before any events are sent to the feed.
			/// </summary>
			/// <param name="terminator"> detects failure or termination during the processing </param>
			/// <exception cref="XPathException"> if failures occur </exception>
			public override void open(Terminator terminator)
			{
				base.open(terminator);
				Fork fork = (Fork)getExpression();
				// One buffer per branch, in operand order, so that close replays output in the
				// order the branches are written, not the order in which they finish.
				writers = new EventBuffer[fork.getSize()];
				int i = 0;
				java.util.Iterator iter = fork.operands().iterator();
				while (iter.hasNext())
				{
					Operand o = (Operand)iter.next();
					EventBuffer buff = new EventBuffer(getPipelineConfiguration());
					writers[i] = buff;
					if (Streamability.getSweep(o.getChildExpression()) == Sweep.CONSUMING)
					{
						ItemFeed eFeed = new FeedToEventBuffer(buff, this, getContext());
						if (Streamability.getPosture(o.getChildExpression()) != Posture.GROUNDED)
						{
							// A branch whose result is not grounded yields streamed nodes; they
							// are copied into the buffer, because the nodes themselves do not
							// persist once the stream moves on.
							eFeed = new CopyOfFeed(watchManager, eFeed, getContext());
						}
						Inversion inverted = outer.actionInversions[i];
						// Index i here must match the index used when the inversions were built,
						// which is why both loops walk the operands in the same order.
						watchManager.addWatch(inverted.getWatch(watchManager, eFeed, getContext()), true);

					}
					else
					{
						// evaluate the branch directly, sending its output to the buffer
						Receiver savedReceiver = getContext().getReceiver();
						// The context receiver is swapped only for the time the branch runs, so
						// that its output goes to its own buffer; it is restored afterwards for
						// the caller.
						getContext().setReceiver(buff);
						o.getChildExpression().process(getContext());
						getContext().setReceiver(savedReceiver);
					}
					i++;
				}
			}

			public override Receiver startSelectedParentNode(FleetingParentNode src, Location location)
			{
				// The fork feed takes no nodes itself; all input reaches the branches through
				// their own watches.
				return null;
			}

			public override void processItem(Item item) 
			{
				// Items never arrive here directly; they go to the per-branch FeedToEventBuffer
				// feeds.
				throw new NotSupportedException();
			}


			public override void endSelectedParentNode(Location location)
			{

			}

			/// <summary>
			/// Close the feed, replaying the output buffered for each branch to the result
			/// in order, and then closing the result.
			/// </summary>
			/// <exception cref="XPathException"> if there is any problem </exception>
			public override void close()
			{
				// After a failure nothing is replayed and the result is not closed, so no partial
				// output reaches it.
				if (!hasFailed())
				{
					Feed output = getResult();
					EventBuffer[] buffers = writers;
					foreach (EventBuffer e in buffers)
					{
						e.replay(output.getReceiver());
					}
					output.close();
				}
				// Buffers are released whether or not replay happened.
				writers = null;
			}

		}
	}

}
