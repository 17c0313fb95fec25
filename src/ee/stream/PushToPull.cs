using System;
using System.Runtime;
using com.weldelia.config;
using com.weldelia.ee.trans;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using java.util.concurrent;
using StringValue = net.sf.saxon.value.StringValue;

namespace com.weldelia.ee.stream
{
	/// <summary>
	/// This class is used to execute an instruction (such as xsl:stream or sql:exec) that makes a push call
	/// but is being used in pull mode.
	/// This class runs the instruction in a separate thread; it is a singleton class so an instance must
	/// be created and supplied with the data needed.
	/// This is a private class within the streaming module; it was designed to avoid a circularity between
	/// com.weldelia.stream and com.weldelia.eval.
	/// </summary>
	public class PushToPull : java.lang.Object
	{
		private Pusher expression;

		private XPathContext context;

		/// <summary>
		/// Create an iterator against the results of a push-mode generator
		/// </summary>
		/// <param name="expression">The expression to be evaluated; the result of evaluating this
		/// expression is pushed to the queue as a sequence of two or more items. The final
		/// item pushed is guaranteed to be the stopper, or an exception indicator.</param>
		/// <param name="context">The dynamic context</param>
		public PushToPull(Pusher expression, XPathContext context)
		{
			// The queue holds at most 50 outcomes. Once it is full, put blocks the producer, so a
			// slow consumer throttles production instead of letting results pile up.
			queue = new java.util.concurrent.ArrayBlockingQueue(50);
			// The stopper is a fresh object, and next() compares it by reference. A real result
			// string "finished" is therefore returned as an ordinary item; only this instance ends
			// the sequence.
			stopper = new StringValue(java.lang.CharSequence.Cast("finished"));
			this.expression = expression;
			this.context = context;
		}

		/// <summary>
		/// Get an iterator which is the consumer of this queue
		/// </summary>
		/// <returns>a SequenceIterator</returns>
		public virtual SequenceIterator getIterator()
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration)(object)context.getConfiguration();
			// The consumer keeps a reference to this thread so that close() can interrupt it.
			java.lang.Thread thread = config.getMultithreadingFactory().makeThread(new PushToPull.Provider(this));
			// The thread starts before the iterator is returned, so production can run ahead of
			// the first next() call by up to the queue capacity.
			thread.start();
			return new PushToPull.QueueConsumer(this, thread);
		}

		/// <summary>
		/// Defines the method by which we evaluate the expression in the producer thread
		/// </summary>
		public interface Pusher
		{
			/// <summary>
			/// Evaluate an expression in push mode
			/// </summary>
			/// <param name="xpc">The XPathContext in which evaluation takes place</param>
			/// <throws>  XPathException if a dynamic error occurs</throws>
			void push(XPathContext xpc);
		}

		/// <summary>
		/// Inner class Provider: supplies results to the consumer, by running the function to compute
		/// the sequence in a separate thread.
		/// </summary>
		internal class Provider : java.lang.Object, java.lang.Runnable
		{
			internal Provider(PushToPull owner)
				: base()
			{
				this.owner = owner;
			}

			/// <summary>
			/// Run method for the producer thread. This follows a "push" pattern.
			/// </summary>
			public virtual void run()
			{
				PipelineConfiguration pipe = owner.context.getController().makePipelineConfiguration();
				pipe.setXPathContext(owner.context);
				PushToPull.QueueWriter writer = new PushToPull.QueueWriter(owner, pipe);
				// The queue writer is set as receiver on a new minor context rather than on
				// owner.context itself.
				XPathContextMinor minorContext = owner.context.newMinorContext();
				minorContext.setReceiver(writer);
				try
				{
					owner.expression.push(minorContext);
					// The stopper is written only after a normal return. After an XPathException,
					// the consumer's last entry is the exception outcome instead.
					writer.write(owner.stopper);
				}
				catch (QuitParsingException quit)
				{
					// write throws QuitParsingException(true) when this thread is interrupted,
					// which is what close() does; no stopper is needed then. For any other quit,
					// the stopper is still sent so that next() ends instead of waiting in take().
					if (!quit.isNotifiedByConsumer())
					{
						try
						{
							writer.write(owner.stopper);
						}
						catch (XPathException e)
						{
							e.printStackTrace();
						}
					}
				}
				catch (XPathException e)
				{
					// notify discards any queued items, so the consumer sees the error at its next
					// take.
					writer.notify(e);
				}
			}

			internal PushToPull owner;
		}

		/// <summary>
		/// Inner class QueueWriter: a Receiver whose output items are written to a Blocking Queue, to be
		/// read by the consumer thread.
		/// </summary>
		internal class QueueWriter : SequenceWriter
		{
			public QueueWriter(PushToPull pushToPull, PipelineConfiguration pipe)
				: base(pipe)
			{
				owner = pushToPull;
			}

			/// <summary>
			/// Write an item to the queue
			/// </summary>
			/// <param name="item">This item should be immutable, since the same item will be written to the queue
			/// and used by the consumer thread. This is ensured by making a sequence normalizer
			/// the final stage in the push pipeline</param>
			public override void write(Item item)
			{
				// This check stops production after close() even when the queue has room and put
				// would not block.
				if (java.lang.Thread.currentThread().isInterrupted())
				{
					throw new QuitParsingException(true);
				}
				try
				{
					// put waits while 50 entries are queued; an interrupt during that wait also
					// ends production.
					owner.queue.put(new Outcome(item));
				}
				catch (java.lang.InterruptedException)
				{
					throw new QuitParsingException(true);
				}
			}

			/// <summary>
			/// Notify an exception to the consumer
			/// </summary>
			/// <param name="exception">the exception to be notified</param>
			public virtual void notify(XPathException exception)
			{
				try
				{
					owner.queue.clear();
					owner.queue.put(new Outcome(exception));
				}
				catch (java.lang.InterruptedException)
				{
				}
			}

			internal PushToPull owner;
		}

		/// <summary>
		/// Inner class QueueConsumer: provides an Iterator that gets items from the queue
		/// </summary>
		internal class QueueConsumer : java.lang.Object, SequenceIterator, global::System.IDisposable
		{
			/// <summary>
			/// Get the next item in the sequence. This implementation gets items off the queue that are
			/// put there by the producer thread, so the call is effectively blocking.
			/// </summary>
			/// <returns>The next item in the sequence.</returns>
			/// <exception cref="net.sf.saxon.trans.XPathException">if a dynamic error occurs.</exception>
			public virtual Item next()
			{
				// After the stopper or close(), nothing more is written, so another take would
				// block forever.
				if (allDone)
				{
					return null;
				}

				try
				{
					// take blocks until the producer supplies an item, the stopper or an exception
					// outcome.
					com.weldelia.ee.trans.Outcome outcome = (com.weldelia.ee.trans.Outcome)owner.queue.take();
					if (outcome.isSuccess())
					{
						Item item = (Item)outcome.getResult();
						if (item == owner.stopper)
						{
							allDone = true;
							return null;
						}
						return item;
					}
					// A producer failure is rethrown here in the consumer's thread.
					throw XPathException.makeXPathException(outcome.getException());
				}
				catch (java.lang.InterruptedException e)
				{
					throw new XPathException(e);
				}
			}

			/// <summary>
			/// End processing, found to be necessary, for reasons unknown - this finishes the provider
			/// thread if it's still sleeping.
			/// </summary>
			public virtual void close()
			{
				// This is set before the interrupt so that later next() calls return null instead
				// of waiting on a queue that will not be filled.
				allDone = true;
				// The interrupt wakes a producer blocked in put, or makes its next write quit.
				thread.interrupt();
			}

			/// <summary>
			/// Get properties of this SequenceIterator. Returns UNKNOWN, meaning we don't know.
			/// </summary>
			/// <returns>a set of flags representing information about this iterator</returns>
			/// <seealso cref="net.sf.saxon.om.SequenceIterator.PROPERTIES_UNKNOWN"/>
			public virtual int getProperties()
			{
				return SequenceIterator.defaultGetProperties(this);
			}

			public virtual void forEachOrFail(ItemConsumer consumer)
			{
				net.sf.saxon.om.SequenceIterator.defaultForEachOrFail(this, consumer);
			}

			public virtual GroundedValue materialize()
			{
				return net.sf.saxon.om.SequenceIterator.defaultMaterialize(this);
			}

			internal QueueConsumer(PushToPull pushToPull, java.lang.Thread producerThread)
				: base()
			{
				owner = pushToPull;
				thread = producerThread;
				allDone = false;
			}

			internal bool allDone;

			internal PushToPull owner;

			internal java.lang.Thread thread;

			void global::System.IDisposable.Dispose()
			{
				close();
			}
		}

		private BlockingQueue queue;

		private Item stopper;
	}
}
