/*
 * Runs apply-templates with each selected item's template evaluated on a pool thread, while the
 * calling thread writes the results to its receiver in the order the items were selected. When a
 * tail call is requested, apply only wraps the lazily evaluated selection in an
 * ApplyTemplatesPackage. That package creates one EvaluationThread per item, and each thread
 * pushes its output into a shared Conduit. The matching Consumer iterators wait in a bounded FIFO
 * queue, which the caller drains from the head whenever it fills and again after the last item,
 * before the pool is shut down. Without a tail call, apply runs the mode on the current thread.
 */
using System;
namespace com.weldelia.ee.optim
{
	using SequenceExchanger = com.weldelia.ee.stream.SequenceExchanger;
	using SequencePusher = com.weldelia.ee.stream.SequenceExchanger.SequencePusher;
	using Producer = com.weldelia.ee.stream.SequenceExchanger.Producer;
	using Consumer = com.weldelia.ee.stream.SequenceExchanger.Consumer;
	using Conduit = com.weldelia.ee.stream.Conduit;
	using ApplyTemplates = net.sf.saxon.expr.instruct.ApplyTemplates;
	using Instruction = net.sf.saxon.expr.instruct.Instruction;
	using ParameterSet = net.sf.saxon.expr.instruct.ParameterSet;
	using TailCall = net.sf.saxon.expr.instruct.TailCall;
	using XPathContext = net.sf.saxon.expr.XPathContext;
	using XPathContextMajor = net.sf.saxon.expr.XPathContextMajor;
	using ExpressionTool = net.sf.saxon.expr.parser.ExpressionTool;
	using PipelineConfiguration = net.sf.saxon.@event.PipelineConfiguration;
	using SequenceReceiver = net.sf.saxon.@event.SequenceReceiver;
	using Item = net.sf.saxon.om.Item;
	using Sequence = net.sf.saxon.om.Sequence;
	using SequenceIterator = net.sf.saxon.om.SequenceIterator;
	using Mode = net.sf.saxon.trans.Mode;
	using Rule = net.sf.saxon.trans.rules.Rule;
	using XPathException = net.sf.saxon.trans.XPathException;
	using EmptyIterator = net.sf.saxon.tree.iter.EmptyIterator;
	using FocusTrackingIterator = net.sf.saxon.om.FocusTrackingIterator;
	using LookaheadIterator = net.sf.saxon.tree.iter.LookaheadIterator;
	using BlockingQueue = java.util.concurrent.BlockingQueue;
	using ArrayBlockingQueue = java.util.concurrent.ArrayBlockingQueue;
	using ThreadPoolExecutor = java.util.concurrent.ThreadPoolExecutor;
	using RejectedExecutionHandler = java.util.concurrent.RejectedExecutionHandler;
	using Runnable = java.lang.Runnable;
	using InterruptedException = java.lang.InterruptedException;
	using StackOverflowError = java.lang.StackOverflowError;

	public class MultithreadedApplyTemplates : ApplyTemplates
	{
		private int itemPos;

		public MultithreadedApplyTemplates(net.sf.saxon.expr.Expression select, bool useCurrentMode, bool useTailRecursion, bool implicitSelect, Mode mode, net.sf.saxon.expr.Expression threads) : base(select, useCurrentMode, useTailRecursion, implicitSelect, mode, threads)
		{
		}

		/// <summary>
		/// Stops the pool in two stages: an orderly shutdown that lets tasks already submitted
		/// finish, then shutdownNow if they are still running after ten seconds.
		/// </summary>
		public virtual void shutdown(ThreadPoolExecutor threadPool)
		{
			threadPool.shutdown();
			try
			{
				// awaitTermination returns false on timeout, and only then is the forced stop
				// used.
				if (!threadPool.awaitTermination(10L, java.util.concurrent.TimeUnit.SECONDS))
				{
					threadPool.shutdownNow();
				}
				if (!threadPool.awaitTermination(10L, java.util.concurrent.TimeUnit.SECONDS))
				{
				}
			}
			catch (InterruptedException)
			{
				// If the waiting thread is interrupted, the pool is forced down and the thread's
				// interrupt flag is set again so code further up can still see it.
				threadPool.shutdownNow();
				global::java.lang.Thread.currentThread().interrupt();
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		private void getResultsForOneItem(global::java.util.Queue queue, SequenceReceiver output)
		{
			// Writes out the results of the oldest pending item, the head of the FIFO queue, so
			// output keeps the selection order.
			SequenceIterator results;
			// poll returns null on an empty queue instead of blocking, and nothing is written
			// then.
			results = (SequenceIterator)queue.poll();
			if (results == null)
			{
				return;
			}
			for (Item item = results.next(); item != null; item = results.next())
			{
				output.append(item);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		protected internal override TailCall apply(XPathContext context, bool returnTailCall)
		{
			// Under the current-mode option, the mode active in the caller's context replaces the
			// fixed one.
			Mode thisMode = mode;
			if (useCurrentMode)
			{
				thisMode = context.getCurrentMode().getActor();
			}
			// Parameters are evaluated once, on the calling thread, and the same sets are handed
			// to every worker.
			ParameterSet parameters = Instruction.assembleParams(context, actualParams);
			ParameterSet tunnelParameters = Instruction.assembleTunnelParams(context, tunnelParams);
			// With a tail call requested nothing is applied here; the returned package does the
			// work when the caller runs processLeavingTail.
			if (returnTailCall)
			{
				XPathContextMajor c2 = context.newContext();
				c2.setOrigin(this);
				ApplyTemplatesPackage ap = new ApplyTemplatesPackage(this, ExpressionTool.lazyEvaluate(select, context, 1), thisMode, parameters, tunnelParameters, c2, getLocationId());
				return ap;
			}
			SequenceIterator selectedNodes = select.iterate(context);
			// Only an EmptyIterator is detected here; other empty selections still pass through
			// the mode and produce nothing.
			if ((selectedNodes is EmptyIterator))
			{
				return null; // empty sequence
			}
			XPathContextMajor c = context.newContext();
			c.setCurrentIterator(new FocusTrackingIterator(selectedNodes));
			c.setCurrentMode(thisMode);
			c.setOrigin(this);
			TailCall tc;
			try
			{
				// The mode may return a tail call, and each following one is run in turn until
				// none remains.
				tc = thisMode.applyTemplates(parameters, tunnelParameters, c, getLocationId());
				while (tc != null)
				{
					tc = tc.processLeavingTail();
				}
			}
			catch (StackOverflowError)
			{
				// A stack overflow from deep template recursion becomes dynamic error SXLM0001 at
				// this instruction's location.
				XPathException err = new XPathException("Too many nested apply-templates calls. The stylesheet may be looping.");
				err.setErrorCode("SXLM0001");
				err.setLocation(getLocation());
				err.setXPathContext(context);
				throw err;
			}
			return null;
		}

		/// <summary>
		/// Holds one apply-templates call and runs it in parallel, with its own thread pool, result
		/// queue and conduit.
		/// </summary>
		public class ApplyTemplatesPackage : TailCall
		{
			private Sequence selectedItems;

			private Mode mode;

			private ParameterSet @params;

			private ParameterSet tunnelParams;

			private XPathContextMajor evaluationContext;

			private int locationId;

			/// <summary>
			/// A single conduit is created per package and passed to every EvaluationThread and
			/// Consumer it makes.
			/// </summary>
			internal Conduit conduit;

			private SequenceIterator iterator;

			private TailCall tc;

			/// <summary>
			/// True when the iterator reports LOOKAHEAD, which is what allows the cast to
			/// LookaheadIterator later.
			/// </summary>
			private bool lookahead;

			private int maxThreads;

			private PipelineConfiguration pipe;

			/// <summary>
			/// Holds only the Consumer of the most recently submitted item.
			/// </summary>
			private SequenceExchanger.Consumer consumer;

			internal MultithreadedApplyTemplates mat;

			/// <summary>
			/// Pending Consumer iterators in submission order, with capacity maxThreads; add throws
			/// if it is full.
			/// </summary>
			private BlockingQueue queue;

			private ThreadPoolExecutor threadPool;

			/// <summary>
			/// Pairs a new worker for the item with a Consumer on the shared conduit, submits the
			/// worker, and returns the Consumer as that item's result iterator.
			/// </summary>
			private SequenceIterator mapOneItem(Item item)
			{
				EvaluationThread evaluationThread = new EvaluationThread(mat, mode, @params, tunnelParams, evaluationContext, item, conduit, pipe);
				consumer = new Consumer(conduit, evaluationThread);
				threadPool.execute(evaluationThread);
				return consumer;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public ApplyTemplatesPackage(MultithreadedApplyTemplates mat, Sequence selectedItems, Mode mode, ParameterSet @params, ParameterSet tunnelParams, XPathContextMajor context, int locationId)
			{
				this.mat = mat;
				this.selectedItems = selectedItems;
				this.mode = mode;
				this.@params = @params;
				this.tunnelParams = tunnelParams;
				this.evaluationContext = context;
				this.locationId = locationId;
				conduit = new Conduit();
				this.@params = @params;
				this.tunnelParams = tunnelParams;
				// The context's current iterator must already be set; processLeavingTail sets it
				// before building the package.
				iterator = evaluationContext.getCurrentIterator();
				lookahead = ((iterator.getProperties() & SequenceIterator.LOOKAHEAD) != 0);
				// With 8 processors: 8 core and 8 maximum threads, a pool work queue of 8, and a
				// result queue of 8.
				int size = java.lang.Runtime.getRuntime().availableProcessors();
				maxThreads = size;
				if (maxThreads <= 0)
				{
					maxThreads = 1;
				}
				MyRejectedExecutionHandelerImpl rejectedExecutionHandeler = new MyRejectedExecutionHandelerImpl(mat);
				// Idle threads may end after 50 seconds, core threads included. When all threads
				// are busy and the fair work queue is full, the handler makes the submitter wait.
				threadPool = new ThreadPoolExecutor(maxThreads, maxThreads, 50L, java.util.concurrent.TimeUnit.SECONDS, new ArrayBlockingQueue(maxThreads, System.Convert.ToBoolean(true)), rejectedExecutionHandeler);
				threadPool.allowCoreThreadTimeOut(System.Convert.ToBoolean(true));
				queue = new ArrayBlockingQueue(maxThreads);
				// One pipeline configuration is shared by all workers of this package.
				pipe = context.getController().makePipelineConfiguration();
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public virtual TailCall applyTemplates()
			{
				// All writes to the receiver happen on this thread; workers only write into the
				// conduit.
				SequenceReceiver receiver = evaluationContext.getReceiver();
				while (true)
				{
					// A pending tail call is run to completion before the next item. With a
					// lookahead iterator, an exhausted selection ends the loop first.
					if (tc != null)
					{
						if (lookahead && !((LookaheadIterator)iterator).hasNext())
						{
							break;
						}

						do
						{
							tc = tc.processLeavingTail();
						}
						while (tc != null);
					}
					Item item = iterator.next();
					if (item == null)
					{
						break;
					}
					// Example with maxThreads 4: items 1–4 are queued without draining. Item 5
					// finds four pending, so item 1's results are written first, leaving room for
					// add.
					if (queue.size() == maxThreads)
					{
						mat.getResultsForOneItem(queue, receiver);
					}
					SequenceIterator si = mapOneItem(item);
					queue.add(si);
					if (queue.size() > maxThreads)
					{
						mat.getResultsForOneItem(queue, receiver);
					}
				}
				// After the last item, the remaining results are written head first until the
				// queue is empty.
				while (true)
				{
					if (queue.isEmpty())
					{
						break;
					}
					mat.getResultsForOneItem(queue, receiver);
				}
				// The pool is stopped only once all output has been written.
				mat.shutdown(threadPool);
				return null;
			}

			/// <exception cref="net.sf.saxon.trans.XPathException"/>
			public virtual TailCall processLeavingTail()
			{
				// Each call restarts iteration over the whole selection and builds a new package,
				// with its own pool and queue.
				evaluationContext.setCurrentIterator(new FocusTrackingIterator(selectedItems.iterate()));
				evaluationContext.setCurrentMode(mode);
				ApplyTemplatesPackage next = new ApplyTemplatesPackage(mat, selectedItems, mode, @params, tunnelParams, evaluationContext, locationId);
				// applyTemplates always returns null, so the caller's tail-call loop ends after
				// this step.
				return next.applyTemplates();
			}
		}

		/// <summary>
		/// Applies templates to one item on a pool thread, producing into the conduit for the
		/// Consumer made alongside it.
		/// </summary>
		internal sealed class EvaluationThread : SequenceExchanger.Producer
		{
			internal XPathContext context;

			internal Conduit conduit;

			internal net.sf.saxon.@event.PipelineConfiguration pipe;

			internal ParameterSet @params;

			internal ParameterSet tunnelParams;

			internal Rule rule;

			internal Item item;

			internal MultithreadedApplyTemplates mat;

			internal Mode mode;

			public EvaluationThread(MultithreadedApplyTemplates mat, Mode mode, net.sf.saxon.expr.instruct.ParameterSet @params, net.sf.saxon.expr.instruct.ParameterSet tunnelParams, net.sf.saxon.expr.XPathContextMajor context, net.sf.saxon.om.Item item, Conduit conduit, net.sf.saxon.@event.PipelineConfiguration pipe)
			{
				this.mat = mat;
				this.mode = mode;
				this.@params = null;
				this.tunnelParams = null;
				this.rule = null;
				this.item = null;
				this.@params = @params;
				this.tunnelParams = tunnelParams;
				this.context = context;
				this.conduit = conduit;
				this.pipe = pipe;
				this.item = item;
			}

			public override void run()
			{
				// Works in a new context derived from the shared one, on which it sets its own
				// receiver and stack frame.
				context = context.newContext();
				SequencePusher pusher = new SequencePusher(conduit, pipe);
				context.setReceiver(pusher);
				try
				{
					// With no matching rule, the mode's built-in rule set processes the item.
					Rule r = mode.getRule(item, context);
					rule = r;
					if (r == null)
					{
						mode.getBuiltInRuleSet().process(item, @params, tunnelParams, context, mat.getLocation());
					}
					else
					{
						// The template is initialised and a stack frame sized by its map is opened
						// before the rule and parameters are set and it runs.
						net.sf.saxon.expr.instruct.TemplateRule template = (net.sf.saxon.expr.instruct.TemplateRule)r.getAction();
						XPathContextMajor major = (XPathContextMajor)context;
						template.initialize();
						major.openStackFrame(template.getStackFrameMap());
						major.setCurrentTemplateRule(r);
						major.setLocalParameters(@params);
						major.setTunnelParameters(tunnelParams);
						template.apply(major);
					}
					// Closing the pusher ends this item's sequence for the consumer.
					pusher.close();
				}
				catch (XPathException err)
				{
					// The error goes through the conduit, and the pusher is still closed. A second
					// failure while closing is ignored.
					conduit.signalProducerError(err);
					try
					{
						pusher.close();
					}
					catch (XPathException)
					{
						// already reported
					}
				}
				catch (Exception err)
				{
					// Any other exception is printed, then wrapped and signalled the same way.
					java.lang.Throwable.instancehelper_printStackTrace(err);
					conduit.signalProducerError(new XPathException(err));
					try
					{
						pusher.close();
					}
					catch (XPathException)
					{
						// already reported
					}
				}
			}

			/// <summary>
			/// Returning null means no further producer follows this one.
			/// </summary>
			public override SequenceExchanger.Producer getAnother(Conduit conduit)
			{
				return null;
			}
		}

		public class MyRejectedExecutionHandelerImpl : RejectedExecutionHandler
		{
			internal MultithreadedApplyTemplates mat;

			public MyRejectedExecutionHandelerImpl(MultithreadedApplyTemplates mat)
			{
				this.mat = mat;
			}

			/// <summary>
			/// Waits for a free queue slot, so a task rejected by the pool still runs.
			/// </summary>
			public virtual void rejectedExecution(Runnable runnable, ThreadPoolExecutor executor)
			{
				try
				{
					// put blocks until the pool's work queue has room, stalling the thread that
					// called execute.
					executor.getQueue().put(runnable);
				}
				catch (InterruptedException)
				{
					// On interrupt the flag is set again and the task is rejected, so execute
					// fails.
					java.lang.Thread.currentThread().interrupt();
					throw new java.util.concurrent.RejectedExecutionException("Interrupted while waiting to submit task");
				}
			}
		}
	}
}
