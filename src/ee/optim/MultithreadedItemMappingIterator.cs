using System;
using System.Runtime.CompilerServices;
using ExecutorService = java.util.concurrent.ExecutorService;
using Executors = java.util.concurrent.Executors;
using BlockingQueue = java.util.concurrent.BlockingQueue;
using Future = java.util.concurrent.Future;
using LinkedBlockingQueue = java.util.concurrent.LinkedBlockingQueue;
using Callable = java.util.concurrent.Callable;
using ExecutionException = java.util.concurrent.ExecutionException;
using InterruptedException = java.lang.InterruptedException;
using SequenceIterator = net.sf.saxon.om.SequenceIterator;
using Item = net.sf.saxon.om.Item;
using ObjectValue = net.sf.saxon.value.ObjectValue;
using ItemMappingIterator = net.sf.saxon.expr.ItemMappingIterator;
using ItemMappingFunction = net.sf.saxon.expr.ItemMappingFunction;
using XPathContext = net.sf.saxon.expr.XPathContext;
using XPathException = net.sf.saxon.trans.XPathException;

namespace com.weldelia.ee.optim
{


	/// <summary>
	/// Iterator that applies a mapping function to every item in an underlying sequence.
	/// <para>This is a multi-threaded implementation.</para>
	/// </summary>
	public class MultithreadedItemMappingIterator : ItemMappingIterator
	{
		private ExecutorService service;
		private BlockingQueue resultQueue;

		/// <summary>
		/// Create the iterator.
		/// </summary>
		/// <param name="base">the base iterator</param>
		/// <param name="action">the mapping function</param>
		/// <exception cref="XPathException"> if evaluating the action throws an XPathException </exception>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public MultithreadedItemMappingIterator(SequenceIterator @base, ItemMappingFunction action) : base(@base, action)
		{
			resultQueue = new LinkedBlockingQueue();
			int maxThreads = getMaxThreads();
			service = makeExecutorService(maxThreads);
			// Submits up to 3n-1 items ahead of the first read, where n is the thread count. For
			// example, with 4 processors, 11 items are queued. This keeps workers busy while the
			// caller consumes results. If the base sequence is shorter, it is all submitted here.
			for (int i = 1; i < maxThreads * 3; i++)
			{
				Item nextItem = @base.next();
				if (nextItem == null)
				{
					// end of the base sequence
					return;
				}
				else
				{
					mapOneItem(nextItem);
				}
			}
		}

		/// <summary>
		/// Get the maximum number of threads to be used
		/// </summary>
		/// <returns>the maximum number of threads to be used</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual int getMaxThreads()
		{
			int n = java.lang.Runtime.getRuntime().availableProcessors();
			// availableProcessors() is not expected to be below 1. This guard keeps the pool size
			// positive, which newFixedThreadPool requires.
			if (n <= 0)
			{
				return 1;
			}
			else
			{
				return n;
			}
		}

		/// <summary>
		/// Factory method to create the executor service
		/// </summary>
		/// <param name="maxThreads">the maximum number of active threads</param>
		/// <returns>an ExecutorService</returns>
		[MethodImpl(MethodImplOptions.NoInlining)]
		protected internal virtual ExecutorService makeExecutorService(int maxThreads)
		{
			return Executors.newFixedThreadPool(maxThreads);
		}

		/// <summary>
		/// Process one item
		/// </summary>
		/// <param name="nextItem">the item to be processed</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private void mapOneItem(Item nextItem)
		{
			// The mapping function is fetched on the calling thread and handed to the task, so
			// every worker uses the same function instance.
			Future result = service.submit(new CallableAction(this, getMappingFunction(), nextItem));
			resultQueue.add(result);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Item next()
		{
			while (true)
			{
				// Each call submits at most one new item before taking one result, so the number
				// of outstanding futures stays at the read-ahead level until the base sequence
				// runs out.
				Item nextBaseItem = getBaseIterator().next();
				if (nextBaseItem != null)
				{
					mapOneItem(nextBaseItem);
				}
				try
				{
					Future future = (Future) resultQueue.poll();
					// The queue is empty only once the base sequence is exhausted and every
					// submitted result has been taken, so this is the end of the mapped sequence.
					if (future == null)
					{
						service.shutdown();
						return null;
					}
					// get() blocks until this particular task finishes, and futures are taken in
					// the order they were submitted, so results come back in input order even when
					// later items finish first.
					object nextMappedValue = future.get();
					// A NullItem marks an item the mapping function dropped, so the loop moves on
					// to the next future rather than ending the sequence; only an empty queue
					// means the end.
					if (!(nextMappedValue is NullItem))
					{
						return (Item) nextMappedValue;
					}
				}
				catch (InterruptedException e)
				{
					throw new XPathException(e);
				}
				catch (ExecutionException e)
				{
					// An XPathException from the mapping function is rethrown as it is, so the
					// caller sees the original error rather than a wrapped one.
					if (e.getCause() is XPathException)
					{
						throw (XPathException) e.getCause();
					}
					else
					{
						throw new XPathException(e);
					}
				}
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void close()
		{
			base.close();
			// shutdown() lets queued tasks finish but accepts no new ones.
			service.shutdown();
		}

		/// <summary>
		/// A class used as a marker for a NULL item returned by the map() function.
		/// Used to flag a null that needs to be handled by the iterator as it is read.
		/// </summary>
		internal class NullItem : ObjectValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)]
			public NullItem(java.lang.Boolean value) : base(value)
			{
			}
		}

		internal class CallableAction : Callable
		{
			private readonly MultithreadedItemMappingIterator outerInstance;


			/// <summary>
			/// The mapping function 
			/// </summary>
			private ItemMappingFunction action;
			/// <summary>
			/// The item that was input to the mapping function </summary>
			private Item input;

			/// <summary>
			/// Create a Callable.
			/// </summary>
			/// <param name="action">the mapping function to be applied to the input item to generate the output</param>
			/// <param name="item">the input item</param>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public CallableAction(MultithreadedItemMappingIterator outerInstance, ItemMappingFunction action, Item item)
			{
				this.outerInstance = outerInstance;
				this.action = action;
				input = item;
			}

			/// <summary>
			/// Perform the mapping operation for one item
			/// </summary>
			/// <returns>the result of the mapping</returns>
			/// <exception cref="XPathException"> if a dynamic error occurs </exception>
			[MethodImpl(MethodImplOptions.NoInlining)]
			public virtual Item call()
			{
				try
				{
					Item mapped = action.mapItem(input);
					if (mapped == null)
					{
						// A null cannot be told apart from "nothing left" once it reaches the
						// iterator, so a marker object stands in for it.
						return new NullItem(java.lang.Boolean.valueOf(true));
					}
					else
					{
						return mapped;
					}
				}
				catch (XPathException e)
				{
					outerInstance.service.shutdown(); // ensures the main thread is unblocked
					throw e;
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining)]
			object Callable.call()
			{
				return call();
			}
		}
	}
}
