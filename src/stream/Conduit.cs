namespace com.weldelia.stream
{
	using System.Threading;
	using XPathException = net.sf.saxon.trans.XPathException;
	using Item = net.sf.saxon.om.Item;

	/// <summary>
	///        Conduit is a mediator class that allows a thread safe communication
	///        channel between a producer thread and a consumer thread.
	///        the class consists of a blocking queue that can contain
	///        items.
	/// </summary>
	public class Conduit
	{
		private const int CONDUIT_CAPACITY = 32;
		/// <summary>
		/// The producer waits only while more than MAX_ITEMS (28) items are unread. At most 29 of
		/// the 32 slots are ever filled, so the ring never overwrites an unread item.
		/// </summary>
		private const int MAX_ITEMS = CONDUIT_CAPACITY-4;

		internal net.sf.saxon.om.Item[] items;
		internal int numberUnread;
		internal int firstUnread;
		internal int nextToBeWritten;
		internal bool consumerIsWaiting;
		internal bool producerIsWaiting;
		internal bool closed;
		internal XPathException exception = null;

		/// <summary>
		/// Constructor for the conduit class.
		/// </summary>
		public Conduit()
		{
			items = new net.sf.saxon.om.Item[CONDUIT_CAPACITY];
			numberUnread = 0;
			firstUnread = 0;
			nextToBeWritten = 0;
			consumerIsWaiting = false;
			producerIsWaiting = false;
			closed = false;
		}

		/// <summary>
		/// SignalProducerError allows a mechanism to signal an error-
		/// condition in a producer thread.  Whenever a producer catches
		/// an exception, it calls this method so that, a consumer in the
		/// middle of a call to the read method will throw the exception
		/// inside its call.
		/// </summary>
		/// <param name="exception"> a <seealso cref="XPathException"/> indicating why the
		///                   producer thread had failed </param>
		public virtual void signalProducerError(XPathException exception)
		{
			lock (this)
			{
				this.exception = exception;
				if (consumerIsWaiting)
				{
					Monitor.PulseAll(this);
				}
			}
		}

		/// <summary>
		/// The write method allows the producer to put an item into the
		/// conduit.
		/// </summary>
		/// <param name="value"> <seealso cref="Item"/> object that is put into the conduit </param>
		public virtual void write(Item value)
		{
			lock (this)
			{
				while (numberUnread > MAX_ITEMS)
				{ // is the Conduit full?
					try
					{
						producerIsWaiting = true;
						Monitor.Wait(this);
					}
					catch (ThreadInterruptedException)
					{
					}
				}
				producerIsWaiting = false;
				// After close, the item is discarded instead of stored.
				if (closed)
				{
					return;
				}
				items[nextToBeWritten] = value;
				// For example, when nextToBeWritten is 31, the next slot is (31 + 1) % 32 = 0.
				nextToBeWritten = (nextToBeWritten + 1) % CONDUIT_CAPACITY;
				numberUnread++;
				if (consumerIsWaiting)
				{ // then wakeup consumer
					Monitor.PulseAll(this);
				}
			}
		}

		/// <summary>
		/// Read the next item in the conduit.
		/// </summary>
		/// <returns> an <seealso cref="Item"/> object or null </returns>
		/// <exception cref="XPathException"> </exception>
		public virtual Item read()
		{
			lock (this)
			{
				// A recorded error is thrown both before and after waiting, and it is never
				// cleared. Once it is set, no further buffered items are delivered.
				if (exception != null)
				{
					throw exception;
				}
				while (numberUnread == 0 && exception == null)
				{
					try
					{
						consumerIsWaiting = true;
						Monitor.Wait(this);
					}
					catch (ThreadInterruptedException)
					{
					}
				}
				if (exception != null)
				{
					throw exception;
				}
				consumerIsWaiting = false;
				numberUnread--;
				if (producerIsWaiting)
				{
					Monitor.PulseAll(this);
				}
				Item value = items[firstUnread];
				firstUnread = (firstUnread + 1) % CONDUIT_CAPACITY;
				return value;
			}
		}

		/// <summary>
		/// Close the conduit to stop writing into the conduit.
		/// </summary>
		public virtual void close()
		{
			lock (this)
			{
				closed = true;
				// Resetting the count discards unread items. It also lets a producer blocked on a
				// full buffer leave its wait and see that the conduit is closed.
				numberUnread = 0; 
				if (producerIsWaiting)
				{
					Monitor.PulseAll(this);
				}
			}
		}

		/// <summary>
		/// Determine whether the conduit is closed.
		/// </summary>
		/// <returns> a boolean where true means the conduit is closed. </returns>
		public virtual bool isClosed()
		{
			lock (this)
			{
				return closed;
			}
		}

		/// <summary>
		/// Signal that the conduit will no longer be written to,
		/// normally; the conduit will continue to be readable until
		/// it is empty.
		/// </summary>
		public virtual void finish()
		{
			lock (this)
			{
				// null is the end-of-sequence marker. The monitor is reentrant, so write can take
				// the same lock again here.
				write(null);
			}
		}
	}
}
