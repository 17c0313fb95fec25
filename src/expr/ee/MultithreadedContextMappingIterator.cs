/*
 * Maps each item of the context's current sequence through an expression, running each evaluation
 * on its own new thread, and joins the results in input order. The constructor starts up to
 * threads evaluations ahead, and each one's results are read through a consumer held in a FIFO
 * queue. next drains the head consumer. On moving to the next consumer it advances the base
 * sequence by one and starts that item's evaluation, so about threads evaluations stay in flight.
 */
using System;

namespace com.weldelia.expr.ee
{
	using IKVM.Attributes;
	
	using com.weldelia.ee.stream;
	
	using Expression = net.sf.saxon.expr.Expression;
	using LastPositionFinder = net.sf.saxon.expr.LastPositionFinder;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using XPathContextMinor = net.sf.saxon.expr.XPathContextMinor;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using Item = net.sf.saxon.om.Item;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using ManualIterator = net.sf.saxon.tree.iter.ManualIterator;

	using Thread = java.lang.Thread;
	[Implements(new string[]{ "net.sf.saxon.om.SequenceIterator" })]
	public sealed class MultithreadedContextMappingIterator
	: java.lang.Object, SequenceIterator
	{
		private SequenceIterator baseIterator;
		
		private Expression action;
		
		private XPathContextMinor context;
		
		private SequenceIterator stepIterator = null;
		
		private Item currentItem = null;
		
		private int currentPosition = 0;
		
		private int threads;
		
		private LastPositionFinder lastPositionFinder;
		
		[Signature("Ljava/util/Queue<Lnet/sf/saxon/om/SequenceIterator;>;")]
		private java.util.Queue queue;

		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public MultithreadedContextMappingIterator(Expression action, XPathContextMinor context, int threads)
		{
			// The base is the context's current iterator, so a caller must set it before
			// construction. mapOneItem reads the focus from this same iterator.
			baseIterator = context.getCurrentIterator();
			this.action = action;
			this.context = context;
			this.threads = threads;
			
			this.lastPositionFinder = new LastPositionTracker(context);
			
			queue = new java.util.LinkedList();
			// Starts at most threads evaluations. With threads 0 or less none start, the queue
			// stays empty and the first call to next returns null.
			for (int i = 0; ; i++)
			{
				if (i >= threads)
				{
					break;
				}
				Item item = baseIterator.next();
				if (item == null)
				{
					break;
				}
				net.sf.saxon.om.SequenceIterator another = mapOneItem(context);
				queue.add(another);
			}
		}
		
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		private SequenceIterator mapOneItem(XPathContextMinor xcontext) {
			XPathContextMajor childXcContext = XPathContextMajor.newThreadContext(xcontext);
			SequenceIterator currentItemIterator = xcontext.getCurrentIterator();
			Item item = currentItemIterator.current();
			// Copies the base's current item and position into a ManualIterator, so the new thread
			// keeps that focus after the base moves on.
			ManualIterator ci = new ManualIterator(
					item, currentItemIterator.position());
			ci.setLastPositionFinder(lastPositionFinder);
			childXcContext.setCurrentIterator(ci);
			Conduit conduit = new Conduit();
			PipelineConfiguration configuration = xcontext.getController().makePipelineConfiguration();
		configuration.setHostLanguage(action.getContainer().getHostLanguage());
			SequenceExchanger.EvaluationThread eval = new SequenceExchanger.EvaluationThread(action, configuration, childXcContext, conduit);

			SequenceExchanger.Consumer consumer = new SequenceExchanger.Consumer(conduit, eval);
			// The evaluation writes into the conduit on its own thread while the returned consumer
			// reads from it.
			new Thread(eval).start();
			return consumer;
		}

		
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public net.sf.saxon.om.Item next() 
		{
			Item nextItem;
			while (true) {
				if (stepIterator != null) {
					nextItem = stepIterator.next();
					if (nextItem != null) {
						break;
					}
					stepIterator = null;
				}
				// FIFO order keeps results in base order even though evaluations finish at
				// different times.
				stepIterator = (net.sf.saxon.om.SequenceIterator) 
						queue.poll();
				if (stepIterator == null) {
					currentItem = null;
					currentPosition = - 1;
					return null;
				}

				// Once the base has run out its current item is null, so no further evaluation is
				// started.
				if (baseIterator.current() != null) {
					Item item = baseIterator.next();
					if (item != null) {
						net.sf.saxon.om.SequenceIterator another = mapOneItem(context);
						queue.add(another);
					}
				}
				nextItem = stepIterator.next();
				if (nextItem != null) {
					break;
				}
				stepIterator = null;
			}
			this.currentItem = nextItem;
			currentPosition++;
			return nextItem;
		}
		
		public Item current() 
		{
			return currentItem;
		}
		
		public int position() 
		{
			return currentPosition;
		}
		
		// Closes only the base iterator; evaluations already started keep running.
		public void close() 
		{
			baseIterator.close();
		}
		
		[Throws(new string[] {
			"net.sf.saxon.trans.XPathException"
		})]
		public net.sf.saxon.om.SequenceIterator getAnother() 
		{
			// Restarts from a copy of the base and starts fresh evaluations.
			net.sf.saxon.om.SequenceIterator baseCopy = baseIterator.getAnother();
			XPathContextMinor context = this.context.newMinorContext();
			context.setCurrentIterator(baseCopy);
			return new MultithreadedContextMappingIterator(action, context, threads);
		}
		
		public int getProperties() 
		{
			return 0;
		}
	}
}
