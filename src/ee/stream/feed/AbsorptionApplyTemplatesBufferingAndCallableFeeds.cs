/*
 * Feeds in a streaming pipeline receive items one at a time and pass results on to a downstream
 * feed. AbsorptionFeed keeps output in document order while selected parent nodes are still being
 * gathered. Each open node reserves a slot, later items are queued behind it, and the queue is
 * flushed once the outermost node ends. ApplyTemplatesFeed applies the matching template rule to
 * each incoming item in a fresh context. BufferingFeed and BufferingFilterExpressionFeed hold
 * every item and evaluate their expression only on close, and CallableFeed calls its function once
 * with at most one streamed item.
 */
namespace com.weldelia.ee.stream.feed
{
	using System;
	using System.Runtime.CompilerServices;
	
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using XPathException = net.sf.saxon.trans.XPathException;
	public abstract class AbsorptionFeed:ItemFeed
	{
		/// <summary>
		/// Holds a PendingItem for each selected parent node whose start has been seen but whose
		/// end has not, with the innermost node on top; valuesReadyToBeOutput is the ordered output
		/// buffer those items write into.
		/// </summary>
		internal java.util.Stack valuesUnderConstructionStack; //Stack<PendingItem>
		
		// List<Sequence>
		internal java.util.List valuesReadyToBeOutput;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public AbsorptionFeed(Feed result, net.sf.saxon.expr.XPathContext context) : base(result, context)
		{
			this.valuesUnderConstructionStack = new java.util.Stack();
			this.valuesReadyToBeOutput = new java.util.ArrayList(5);
		}
		
		/// <summary>
		/// The subclass builds the PendingItem for a node; sequenceNr is the index of the buffer
		/// slot its delivered value will fill.
		/// </summary>
		protected internal abstract AbsorptionFeed.PendingItem makePendingItem(int sequenceNr, com.weldelia.ee.stream.om.FleetingParentNode fpn);
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public sealed override net.sf.saxon.@event.Receiver startSelectedParentNode(com.weldelia.ee.stream.om.FleetingParentNode node, net.sf.saxon.expr.parser.Location locationId)
		{
			// The slot index is the buffer size taken before the placeholder is added below, so it
			// is exactly the placeholder's position. For example, with two sequences already
			// queued, sequenceNr is 2 and the placeholder lands at index 2.
			AbsorptionFeed.PendingItem pi = makePendingItem(this.valuesReadyToBeOutput.size(), node);
			this.valuesUnderConstructionStack.push(pi);
			// The placeholder reserves the node's position, so items processed while the node is
			// open are appended after it and come out after the node's value.
			this.valuesReadyToBeOutput.add(net.sf.saxon.value.StringValue.EMPTY_STRING);
			// The node's content events go to the gatherer rather than to the downstream feed.
			return pi.getGatherer();
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public sealed override void  endSelectedParentNode(net.sf.saxon.expr.parser.Location locationId)
		{
			// Once failed, nothing is delivered or flushed.
			if (hasFailed())
			{
				return ;
			}
			
			// Nested selected nodes end in reverse order of starting, so the pop yields the
			// PendingItem of the node now ending.
			AbsorptionFeed.PendingItem pendingItem = (AbsorptionFeed.PendingItem) this.valuesUnderConstructionStack.pop();
			int pos = pendingItem.getSequenceNr();
			
			// Replaces this node's placeholder with its final value, in place.
			this.valuesReadyToBeOutput.set(pos, pendingItem.deliver());
			// Only when the outermost node ends is every slot final; after an inner end an outer
			// placeholder is still unresolved, so the buffer is kept until then and afterwards
			// emitted in order and cleared.
			if (this.valuesUnderConstructionStack.isEmpty())
			{
				java.util.Iterator outVect = this.valuesReadyToBeOutput.iterator();
				while (outVect.hasNext())
				{
					net.sf.saxon.om.Sequence seq = (net.sf.saxon.om.Sequence) outVect.next();
					processItems(seq.iterate(), getResult());
				}
				this.valuesReadyToBeOutput.clear();
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  processItem(net.sf.saxon.om.Item item)
		{
			if (hasFailed())
			{
				return ;
			}
			
			net.sf.saxon.om.Sequence processedSequence = processGroundedItem(item);
			
			// The check is repeated because processGroundedItem may itself have put the feed into
			// the failed state.
			if (hasFailed())
			{
				return;
			}
			if (this.valuesUnderConstructionStack.isEmpty())
			{
				// no need to buffer if we're not inside a PendingItem
				processItems(processedSequence.iterate(), getResult());
			}
			else
			{
				// Appended after the open node's placeholder, so this value is emitted after that
				// node's delivered value.
				this.valuesReadyToBeOutput.add(processedSequence);
			}
		}
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  setHasFailed()
		{
			// Only the innermost pending item is rolled back; any outer ones stay on the stack.
			if (!this.valuesUnderConstructionStack.isEmpty())
			{
				AbsorptionFeed.PendingItem pendingItem = (AbsorptionFeed.PendingItem) this.valuesUnderConstructionStack.peek();
				pendingItem.rollback();
			}
			base.setHasFailed();
		}
		
		protected internal abstract net.sf.saxon.om.Sequence processGroundedItem(Item i);
		/// <summary>
		/// Collects one selected parent node: getGatherer receives its content, deliver yields the
		/// finished sequence, and rollback is called on failure.
		/// </summary>
		public abstract class PendingItem:java.lang.Object
		{
			internal int sequenceNr;
			
			[MethodImpl(MethodImplOptions.NoInlining)]
			public PendingItem(int sequenceNr)
			{
				this.sequenceNr = sequenceNr;
			}
			
			public virtual int getSequenceNr()
			{
				return this.sequenceNr;
			}
			
			public abstract net.sf.saxon.@event.Receiver getGatherer();
			
			public abstract net.sf.saxon.om.Sequence deliver();
			
			public abstract void  rollback();
		}
	}
}
namespace com.weldelia.ee.stream.feed
{
	using System.Runtime.CompilerServices;
	
	using Expression = net.sf.saxon.expr.Expression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using StreamWriterToReceiver = net.sf.saxon.@event.StreamWriterToReceiver;
	using Receiver = net.sf.saxon.@event.Receiver;
	using NamespaceBinding = net.sf.saxon.om.NamespaceBinding;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ApplyTemplates = net.sf.saxon.expr.instruct.ApplyTemplates;
	using TemplateRule = net.sf.saxon.expr.instruct.TemplateRule;
	using ParameterSet = net.sf.saxon.expr.instruct.ParameterSet;
	using Instruction = net.sf.saxon.expr.instruct.Instruction;
	using ManualIterator = net.sf.saxon.tree.iter.ManualIterator;
	using Mode = net.sf.saxon.trans.Mode;
	using Rule = net.sf.saxon.trans.rules.Rule;
	using XPathException = net.sf.saxon.trans.XPathException;
	/// <summary>
	/// For each incoming item, makes it the context item and applies the best matching template
	/// rule of the target mode, writing output to the downstream feed.
	/// </summary>
	public class ApplyTemplatesFeed:ItemFeed
	{
		internal XPathContext localContext;
		
		internal ManualIterator manual;
		
		
		// the target mode
		internal net.sf.saxon.expr.Component.M targetMode;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public ApplyTemplatesFeed(ApplyTemplates expr, Feed result, XPathContext context) : base(expr, result, context)
		{
			// The minor context's current iterator is the manual iterator, so the context item and
			// position set per item are seen by parameter evaluation.
			this.localContext = context.newMinorContext();
			this.manual = new ManualIterator();
			this.localContext.setCurrentIterator(this.manual);
			// The target mode is resolved once, at construction, and reused for every item.
			this.targetMode = expr.getTargetMode(context);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  processItem(Item item)
		{
			this.manual.setContextItem(item);
			// The position counts the items supplied so far, so each item sees its position in the
			// streamed sequence.
			this.manual.incrementPosition();
			ApplyTemplates call = (ApplyTemplates) getExpression();
			// Parameters are evaluated again for each item, with that item as the context.
			ParameterSet localParams = Instruction.assembleParams(this.localContext, call.getActualParams());
			ParameterSet tunnelParams = Instruction.assembleTunnelParams(this.localContext, call.getTunnelParams());
			// Each item gets a new major context, so every template call has its own parameters,
			// mode and stack frame.
			XPathContextMajor c2 = this.localContext.newContext();
			c2.setCurrentIterator(this.manual);
			c2.setCurrentMode(this.targetMode);
			c2.setCurrentComponent(this.targetMode);
			c2.setLocalParameters(localParams);
			c2.setTunnelParameters(tunnelParams);
			// No merge group from the surrounding context is visible inside the template.
			c2.setCurrentMergeGroupIterator(null);
			// A new writer per item sends the template's output on to the downstream feed.
			StreamingSequenceWriter sender = new StreamingSequenceWriter(getPipelineConfiguration(), getResult());
			c2.setReceiver(sender);
			net.sf.saxon.trans.Mode m = this.targetMode.getActor();
			net.sf.saxon.trans.rules.Rule rule = m.getRule(item, c2);
			
			// No rule matched, so the mode's built-in rule set processes the item.
			if (rule == null)
			{
				m.getBuiltInRuleSet().process(item, localParams, tunnelParams, c2, net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION);
			}
			else
			{
				// The template is initialized and given a stack frame sized by its slot map before
				// it is applied; the frame must be open before apply.
				net.sf.saxon.expr.instruct.TemplateRule template = (net.sf.saxon.expr.instruct.TemplateRule) rule.getAction();
				template.initialize();
				c2.openStackFrame(template.getStackFrameMap());
				c2.setCurrentTemplateRule(rule);
				template.apply(c2);
			}
		}
	}
}
namespace com.weldelia.ee.stream.feed
{
	using System.Runtime.CompilerServices;
	
	using Expression = net.sf.saxon.expr.Expression;
	using FilterExpression = net.sf.saxon.expr.FilterExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMinor = net.sf.saxon.expr.XPathContextMinor;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceExtent = net.sf.saxon.value.SequenceExtent;
	using ArrayList = java.util.ArrayList;
	using List = java.util.List;
	/// <summary>
	/// Holds all input items and evaluates the expression over them only at close, so the
	/// expression is not streamed.
	/// </summary>
	public class BufferingFeed:ItemFeed
	{
		// List<Item>
		private java.util.List inputValue;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BufferingFeed(Expression expr, Feed result, XPathContext context) : base(expr, result, context)
		{
			this.inputValue = new java.util.ArrayList(4);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void forwardItem(Item item)
		{
			getResult().processItem(item);
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  processItem(Item item)
		{
			this.inputValue.add(item);
			// Fires only when the second item arrives, so the warning is issued once and a
			// single-item input raises none.
			if (this.inputValue.size() == 2)
			{
				XPathContext context = getContext();
				context.getController().getErrorListener().warning(new net.sf.saxon.trans.XPathException("Execution of " + getExpression().toShortString() + " is not fully streamed", "SXST0067", getExpression().getLocation()));
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  close()
		{
			((XPathContextMinor) getContext()).makeStackFrameMutable();
			// The frame is made mutable first so the buffered items can be pushed as a dynamic
			// value, where the expression reads its input.
			getContext().getStackFrame().pushDynamicValue(SequenceExtent.makeSequenceExtent(this.inputValue));
			// A fresh buffer means a later run starts empty.
			this.inputValue = new java.util.ArrayList(4);
			net.sf.saxon.om.SequenceIterator iter = getExpression().iterate(getContext());
			// Each result item is forwarded downstream; the downstream feed is closed only after
			// all have been sent.
			iter.forEachOrFail(new ItemForwarder(this));
			getResult().close();
		}
		
		/// <summary>
		/// Adapts the iterator's per-item callback to forwardItem on the owning feed.
		/// </summary>
		private sealed class ItemForwarder:net.sf.saxon.om.ItemConsumer
		{
			private readonly BufferingFeed feed;
			
			internal ItemForwarder(BufferingFeed feed)
			{
				this.feed = feed;
			}
			
			public void  accept(Item item)
			{
				this.feed.forwardItem(item);
			}
		}
	}
}
namespace com.weldelia.ee.stream.feed
{
	using System.Runtime.CompilerServices;
	
	using Expression = net.sf.saxon.expr.Expression;
	using FilterExpression = net.sf.saxon.expr.FilterExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMinor = net.sf.saxon.expr.XPathContextMinor;
	using FilterIterator = net.sf.saxon.expr.FilterIterator;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceExtent = net.sf.saxon.value.SequenceExtent;
	using FocusIterator = net.sf.saxon.om.FocusIterator;
	using ArrayList = java.util.ArrayList;
	using List = java.util.List;
	/// <summary>
	/// Holds all input items and applies the filter's predicate to them at close, emitting the
	/// items that pass.
	/// </summary>
	public class BufferingFilterExpressionFeed:ItemFeed
	{
		
		/// <summary>
		/// The predicate, taken from the FilterExpression's action expression; the constructor's
		/// cast requires expr to be a FilterExpression.
		/// </summary>
		internal Expression filter;
		
		// local XPathContext for evaluating the filter expression
		internal XPathContext localContext;
		
		// List<Item>
		private java.util.List inputValue;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public BufferingFilterExpressionFeed(Expression expr, Feed result, XPathContext context) : base(expr, result, context)
		{
			this.inputValue = new java.util.ArrayList(4);
			this.filter = ((FilterExpression) expr).getActionExpression();
			this.localContext = context;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  processItem(Item item)
		{
			this.inputValue.add(item);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  close()
		{
			net.sf.saxon.om.GroundedValue groundedValue = SequenceExtent.makeSequenceExtent(this.inputValue);
			net.sf.saxon.expr.XPathContextMinor c2 = this.localContext.newMinorContext();
			// Tracking the focus makes each buffered item the context item with its position, so a
			// positional predicate works; for example, [2] keeps only the second buffered item.
			net.sf.saxon.om.FocusIterator bufferedItems = c2.trackFocus(groundedValue.iterate());
			net.sf.saxon.expr.FilterIterator filteredItems = new net.sf.saxon.expr.FilterIterator(bufferedItems, this.filter, c2);
			Feed result = getResult();
			processItems(filteredItems, result);
			// The downstream feed is closed after every filtered item has been sent.
			result.close();
		}
	}
}
namespace com.weldelia.ee.stream.feed
{
	using System.Runtime.CompilerServices;
	
	using Block = net.sf.saxon.expr.instruct.Block;
	using Expression = net.sf.saxon.expr.Expression;
	using FilterExpression = net.sf.saxon.expr.FilterExpression;
	using ForExpression = net.sf.saxon.expr.ForExpression;
	using LetExpression = net.sf.saxon.expr.LetExpression;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using FocusIterator = net.sf.saxon.om.FocusIterator;
	using Item = net.sf.saxon.om.Item;
	using LazySequence = net.sf.saxon.om.LazySequence;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using StructuredQName = net.sf.saxon.om.StructuredQName;
	using Type = net.sf.saxon.type.Type;
	using ArrayList = java.util.ArrayList;
	using List = java.util.List;
	using ErrorListener = javax.xml.transform.ErrorListener;
	/// <summary>
	/// Calls a function once, passing the single streamed item for consuming arguments and lazily
	/// evaluated sequences for the rest, and sends the result downstream.
	/// </summary>
	public class CallableFeed:ItemFeed
	{
		internal net.sf.saxon.expr.Callable function;
		
		internal Expression[] arguments;
		
		/// <summary>
		/// Set after the first call; a second item then raises an error.
		/// </summary>
		internal bool done = false;
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CallableFeed(net.sf.saxon.expr.Callable function, Feed result, XPathContext context, Expression[] arguments) : base(result, context)
		{
			this.function = function;
			this.arguments = arguments;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void  doCall(Item item)
		{
			net.sf.saxon.om.Sequence[] args = net.sf.saxon.om.SequenceTool.makeSequenceArray(this.arguments.Length);
			
			int n = 0;
			foreach (Expression arg in this.arguments)
			{
				// With two arguments where only the first is consuming, args[0] is the streamed
				// item (or the empty sequence when none arrived) and args[1] is a LazySequence
				// over the second argument.
				if (Streamability.getSweep(arg) == Sweep.CONSUMING)
				{
					// raw args
					args[n++] = (item == null ? net.sf.saxon.value.EmptySequence.getInstance() : item);
				}
				else
				{
					// evaluate arg into iterators
					args[n++] = new LazySequence(arg.iterate(getContext()));
				}
			}
			net.sf.saxon.om.Sequence result;
			try
			{
				result = this.function.call(getContext(), args);
			}
			catch (net.sf.saxon.trans.XPathException e)
			{
				// On failure the error is reported and no result is sent downstream.
				dynamicError(e);
				return;
			}
			
			processItems(result.iterate(), getResult());
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  processItem(Item item)
		{
			if (hasFailed())
			{
				return ;
			}
			
			// More than one item reached the streaming argument, which is a type error; the
			// function name is added when known.
			if (this.done)
			{
				// Second item returned by the streamable arguments iterator
				// function.
				System.String msg = "A sequence of more than one item must not be supplied as the streaming argument";
				if (this.function is net.sf.saxon.om.Function)
				{
					net.sf.saxon.om.StructuredQName name = ((net.sf.saxon.om.Function) this.function).getFunctionName();
					if (name != null)
					{
						msg += " of function " + name.getDisplayName();
					}
				}
				throw new net.sf.saxon.trans.XPathException(msg, "XPTY0004", getExpression().getLocation());
			}
			
			doCall(item);
			this.done = true;
		}
		
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void  close()
		{
			if (hasFailed())
			{
				return ;
			}
			
			// If no item arrived, the function is still called once, with the empty sequence for
			// consuming arguments.
			if (!this.done)
			{
				// no item was supplied to the streaming argument
				doCall(null);
			}
			
			// Then close the parent
			base.close();
		}
	}
}
