using System;
using com.weldelia.stream.feed;
using com.weldelia.stream.om;
using java.util;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;

namespace com.weldelia.stream.watch
{
	/// <summary>
	/// A watch corresponding to an <code>xsl:for-each</code> instruction.
	/// </summary>
	/// <remarks>
	/// A watch corresponding to an <code>xsl:for-each</code> instruction.
	/// <p>The watch serves simply to evaluate the "select" expression of the xsl:for-each, whereupon it
	/// applies a separately constructed "body" watch to each item selected.</p>
	/// <p>The watch has two states: when consuming the "start document" or "start&#160;element" event
	/// that marks the start of an item selected by the select expression, the context node must
	/// be set up while evaluating the body; when consuming events for the content of that node,
	/// the current context node is not changed, because all constituent watches will already have
	/// been set up with the appropriate target feed.</p>
	/// <p>The watch is used only for nontrivial bodies, which means more than just a copy-of or
	/// a value-of.</p>
	/// </remarks>
	public class ForEachWatch : EventPushingWatch
	{
		private XPathContext localContext;

		private WatchManager watchManager;

		internal sealed class Activation : Object
		{
			public int sequence;

			public bool isDocumentNode;

			public Stack contextStack;

			public Stack stateStack;

			public Activation(int sequence)
			{
				this.sequence = sequence;
			}
		}

		private Stack activationStack;

		private List valuesAwaitingOutput;

		private com.weldelia.stream.watch.Inversion body;

		public ForEachWatch(Expression expression, SequenceReceiver result, Stack contextStack)
			: base(expression, result, contextStack)
		{
			activationStack = new Stack();
			valuesAwaitingOutput = new ArrayList(5);
		}

		public virtual void setBody(com.weldelia.stream.watch.Inversion body)
		{
			this.body = body;
		}

		public virtual void setWatchManager(WatchManager watchManager)
		{
			this.watchManager = watchManager;
		}

		private Activation startSelectedNode(FleetingNode node)
		{
			// Each selected node advances the position, so position() in the body counts 1, 2, 3
			// in selection order.
			ManualIterator iter = (ManualIterator)localContext.getCurrentIterator();
			iter.setContextItem(node);
			iter.incrementPosition();
			XPathContext ctxt;
			// An outermost selected node writes straight to the local context's receiver. A node
			// selected while another is still open gets its own buffer, so its output cannot
			// interleave with the enclosing body's output.
			if (activationStack.isEmpty())
			{
				ctxt = localContext;
			}
			else
			{
				ctxt = localContext.newMinorContext();
				SequenceOutputter seq = new SequenceOutputter(getPipelineConfiguration());
				((XPathContextMinor)ctxt).setReceiver(seq);
				// Reserves this activation's slot in start order. The placeholder is replaced by
				// the buffered output when the node ends.
				valuesAwaitingOutput.add(StringValue.EMPTY_STRING);
			}
			// For an outermost activation this can be -1. It is read only for nested activations.
			Activation a = new Activation(valuesAwaitingOutput.size() - 1
				);
			a.contextStack = new Stack();
			a.contextStack.push(ctxt);
			a.stateStack = new Stack();
			a.isDocumentNode = node is FleetingDocumentNode;
			activationStack.push(a);
			return a;
		}

		public override void endSelectedParentNode(int locationId)
		{
			Activation a = (Activation)activationStack.pop();
			XPathContext ctxt = (XPathContext)a.contextStack.pop();
			// Buffered results are flushed only when the outermost activation ends. They go out in
			// slot order, and the list is emptied for the next outermost node.
			if (activationStack.isEmpty())
			{
				Iterator values = valuesAwaitingOutput.iterator();
				while (values.hasNext())
				{
					Sequence seq = (Sequence)values.next();
					SequenceIterator si = seq.iterate();
					while (true)
					{
						Item i = si.next();
						if (i == null)
						{
							break;
						}
						getResult().append(i);
					}
				}
				valuesAwaitingOutput.clear();
			}
			else
			{
				SequenceOutputter outputter = (SequenceOutputter)ctxt.getReceiver();
				int pos = a.sequence;
				Sequence seq = SequenceExtent.makeSequenceExtent(outputter.getList());
				((SequenceWriter)outputter).close();
				valuesAwaitingOutput.set(pos, seq);
			}
		}

		protected internal virtual XPathContext getLocalContext()
		{
			return localContext;
		}

		public override void open()
		{
			base.open();
			localContext = getContext().newContext();
			ManualIterator mi = new ManualIterator();
			localContext.setCurrentIterator(mi);
			// Pushed here and popped in close(), so watches created for the body see this context.
			// The push and pop must stay paired.
			getContextStack().push(localContext);
		}

		public override Receiver startSelectedParentNode(FleetingNode node, int locationId)
		{
			Activation a = startSelectedNode(node);
			NoOpenOrCloseFeed feed = null;
			if (getParentExpressionFeed() != null)
			{
				Feed pf = getParentExpressionFeed();
				feed = new NoOpenOrCloseFeed(getExpression(), pf, a.contextStack);
			}
			Watch w = body.getWatch(watchManager, feed, a.contextStack);
			watchManager.addWatch(w);
			return null;
		}

		public override void notifySelectedLeafNode(FleetingNode node, int locationId)
		{
			// A leaf has no content events, so the body watch is opened, fed and closed at once,
			// and the activation ends immediately.
			startSelectedNode(node);
			NoOpenOrCloseFeed feed = null;
			if (getParentExpressionFeed() != null)
			{
				Feed pf = getParentExpressionFeed();
				feed = new NoOpenOrCloseFeed(getExpression(), pf, ((Activation
					)activationStack.peek()).contextStack);
			}
			Watch w = body.getWatch(watchManager, feed, ((Activation
				)activationStack.peek()).contextStack);
			w.open();
			w.notifySelectedLeafNode(node, locationId);
			w.close();
			endSelectedParentNode(locationId);
		}

		public override void close()
		{
			getContextStack().pop();
			base.close();
		}
	}
}
