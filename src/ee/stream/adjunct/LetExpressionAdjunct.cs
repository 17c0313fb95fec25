using System;



namespace com.weldelia.ee.stream.adjunct
{
	using FeedMaker = com.weldelia.ee.stream.feed.FeedMaker;
	using Receiver = net.sf.saxon.@event.Receiver;
	using SequenceOutputter = net.sf.saxon.@event.SequenceOutputter;
	using Sequence = net.sf.saxon.om.Sequence;
	using Operand = net.sf.saxon.expr.Operand;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using VariableReference = net.sf.saxon.expr.VariableReference;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using OperandUsage = net.sf.saxon.expr.OperandUsage;
	using Location = net.sf.saxon.expr.parser.Location;
	using XPathException = net.sf.saxon.trans.XPathException;
	using ContextItemStaticInfoEE = com.weldelia.ee.trans.ContextItemStaticInfoEE;
	using ItemFeed = com.weldelia.ee.stream.feed.ItemFeed;
	using WatchManager = com.weldelia.ee.stream.watch.WatchManager;
	using Terminator = com.weldelia.ee.stream.watch.Terminator;
	using Trigger = com.weldelia.ee.stream.watch.Trigger;
	using WatchMaker = com.weldelia.ee.stream.watch.WatchMaker;
	using Object = java.lang.Object;
	using List = java.util.List;
	using Iterator = java.util.Iterator;

	public class LetExpressionAdjunct : StreamingAdjunct
	{

		public LetExpressionAdjunct()
		{
		}

		/// <summary>
		/// Search the expression tree for any uses of the variable, apart from inspection/streamable uses.
		/// Doesn't currently search the bodies of user-defined functions.
		/// </summary>
		/// <param name="var"> the variable being sought </param>
		/// <param name="exp"> the expression </param>
		/// <returns> true if the variable is used other than for inspection </returns>
		private bool hasNonInspectionUsage(LetExpression var, net.sf.saxon.expr.Expression exp)
		{
			Iterator iter = exp.operands().iterator();
			while (iter.hasNext())
			{
				Operand o = (Operand) iter.next();
				if (o.getChildExpression() is VariableReference)
				{
					// Inspection references to the variable are allowed. Any other usage ends the
					// search at once.
					if (((VariableReference) o.getChildExpression()).getBinding() == var && o.getUsage() != OperandUsage.INSPECTION)
					{
						return true;
					}
					if (hasNonInspectionUsage(var, o.getChildExpression()))
					{
						return true;
					}
				}
				else
				{
					if (hasNonInspectionUsage(var, o.getChildExpression()))
					{
						return true;
					}
				}
			}
			return false;
		}

		public override WatchMaker getWatchMaker(bool forGrouping)
		{
			net.sf.saxon.expr.Expression seq = ((LetExpression) getExpression()).getSequence();
			net.sf.saxon.expr.Expression action = ((LetExpression) getExpression()).getAction();
			// A consuming binding is inverted and its value captured, and the action runs when the
			// capture closes. Any other binding is handled by the adjunct the factory makes for
			// this expression.
			if (Streamability.getSweep(seq) == Sweep.CONSUMING)
			{
				Inversion i = Inversion.invertExpression(seq, forGrouping);
				// Prepend works on the copy, so i is left unchanged.
				Inversion rc = i.copy();
				Inversion.PushAction push = new Inversion.PushAction();
				// The action is run by this feed maker once the bound value has been fully
				// captured.
				push.feedMaker = new LetExpressionAdjunct.ActionFeedMaker(this, action);
				push.pushMethod = 16;
				push.streamingChildSequence = 0;
				rc.prepend(push);
				return new LetExpressionAdjunct.InvertedWatchMaker(this, rc);
			}
			else
			{
				StreamingAdjunct sa = StreamingAdjunct.makeStreamingAdjunct(getConfiguration(), getExpression());
				return sa.getWatchMaker(forGrouping);
			}
		}

		/// <summary>
		/// Compute the streamability of a Let expression. Also check whether the variable can be non-streaming
		/// inspection even if the action isn't an inspector
		/// </summary>
		/// <param name="contextInfo"> the context item that applies to the expression in which the for expression appears </param>
		/// <param name="reasons"> a list into which should be placed strings explaining the reasons why an expression is not
		/// sweep-streamable </param>
		/// <returns> the posture and sweep of the expression: specifically, the highest streamability class of
		/// any subexpression, and the direction in which posture and sweep move together </returns>
		public override PostureAndSweep computeStreamability(ContextItemStaticInfoEE contextInfo, List reasons)
		{
			LetExpression let = (LetExpression) getExpression();
			// Only a binding of the context item itself, in a non-grounded context, can be
			// reclassified; the variable must be used only for inspection in the action.
			if (let.getSequence() is net.sf.saxon.expr.ContextItemExpression)
			{
				if (contextInfo.getContextItemPosture() != Posture.GROUNDED)
				{
					if (!hasNonInspectionUsage(let, let.getAction()))
					{
						// Set before the base computation below so that it sees the binding
						// operand as an inspection.
						let.getSequenceOp().setUsage(OperandUsage.INSPECTION);
					}
				}
			}
			return base.computeStreamability(contextInfo, reasons);
		}

		/// <summary>
		/// Feeds the items of the binding into a capture buffer, then runs the let action with the
		/// captured value bound.
		/// </summary>
		internal class ActionFeedMaker : Object, FeedMaker
		{
			internal net.sf.saxon.expr.Expression action;
			internal LetExpressionAdjunct adjunct;

			internal ActionFeedMaker(LetExpressionAdjunct adjunct, net.sf.saxon.expr.Expression action)
			{
				this.adjunct = adjunct;
				this.action = action;
			}

			public virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(WatchManager watchManager, com.weldelia.ee.stream.feed.Feed outputStream, XPathContext context)
			{
				// The same downstream feed is passed as both result and output. The action's
				// output goes there.
				return new LetExpressionAdjunct.ActionFeedMaker.CapturingFeed(this, adjunct.getExpression(), outputStream, context, watchManager, outputStream);
			}

			internal class CapturingFeed : ItemFeed
			{
				private SequenceOutputter writer;
				internal WatchManager watchManager;
				internal com.weldelia.ee.stream.feed.Feed output;
				internal LetExpressionAdjunct.ActionFeedMaker feedMaker;

				internal CapturingFeed(LetExpressionAdjunct.ActionFeedMaker feedMaker, net.sf.saxon.expr.Expression expression, com.weldelia.ee.stream.feed.Feed result, XPathContext context, WatchManager watchManager, com.weldelia.ee.stream.feed.Feed output) : base(expression, result, context)
				{
					this.feedMaker = feedMaker;
					this.watchManager = watchManager;
					this.output = output;
				}

				public override void open(Terminator terminator)
				{
					base.open(terminator);
					// The buffer exists only after open, so no items may arrive before open is
					// called.
					this.writer = new SequenceOutputter(this.watchManager.getPipelineConfiguration());
				}

				public override void processItem(net.sf.saxon.om.Item item)
				{
					writer.append(item);
				}

				/// <summary>
				/// Order matters. Redirect output, bind the slot, run the action, then close the
				/// base feed. The action sees only the complete captured value.
				/// </summary>
				public override void close()
				{
					Sequence val = this.writer.getSequence();
					XPathContext context = getContext();
					// The action must write downstream, not into the capture buffer.
					context.setReceiver(this.output.getReceiver());
					context.setLocalVariable(((LetExpression)this.getExpression()).getLocalSlotNumber(), val);
					feedMaker.action.process(context);
					base.close();
				}

				/// <summary>
				/// Anything sent to this feed's receiver is captured, not passed on.
				/// </summary>
				public override Receiver getReceiver()
				{
					return writer;
				}
			}
		}

		internal class InvertedWatchMaker : Object, WatchMaker
		{
			internal Inversion inversion;
			internal LetExpressionAdjunct adjunct;

			internal InvertedWatchMaker(LetExpressionAdjunct adjunct, Inversion inversion)
			{
				this.adjunct = adjunct;
				this.inversion = inversion;
			}

			public virtual Trigger makeWatch(WatchManager watchManager, com.weldelia.ee.stream.feed.Feed output, XPathContext context)
			{
				return inversion.getWatch(watchManager, output, context);
			}
		}
	}
}
