/*
 * Passes items from one producer thread to one consumer thread through a ring buffer of 32 slots,
 * and every operation holds this object's monitor. write blocks while the buffer is nearly full
 * and read blocks while it is empty, and each side wakes the other through wait/notifyAll only
 * when the matching waiting flag is set. finish appends a null item, which the reader receives as
 * the end of the sequence. close discards unread items and makes later writes drop their item,
 * while signalProducerError makes read throw instead of returning items.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.om;
using net.sf.saxon.trans;


namespace com.weldelia.ee.stream
{
	[SourceFile("Conduit.java")]
	public class Conduit : java.lang.Object
	{
		[LineNumberTable(new byte[]
		{
			159, 155, 136, 109, 103, 103, 103, 103, 103 
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public Conduit()
		{
			// Fixed capacity of 32, and both ring indexes are always taken modulo 32.
			this.items = new Item[32];
			this.numberUnread = 0;
			this.firstUnread = 0;
			this.nextToBeWritten = 0;
			this.consumerIsWaiting = false;
			this.producerIsWaiting = false;
			this.closed = false;
		}

		[LineNumberTable(new byte[]
		{
			43, 170, 135, 177, 34, 97, 130, 103, 104, 129, 
			142, 122, 174, 104, 134
		})]
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		public virtual void write(Item value)
		{
			// The producer waits while more than 28 items are unread, so at most 29 are ever
			// buffered: at 28 unread the write goes ahead and leaves 29. An interrupt is ignored
			// and the condition is re-checked.
			while (this.numberUnread > 28)
			{
				try
				{
					this.producerIsWaiting = true;
					java.lang.Object.instancehelper_wait(this);
				}
				catch (java.lang.InterruptedException)
				{
				}
			}
			this.producerIsWaiting = false;
			// Once the conduit is closed, the item is dropped without any error, so a caller must
			// check isClosed to notice.
			if (!this.closed)
			{
				this.items[this.nextToBeWritten] = value;
				Conduit conduit = this;
				// Wraps around, so slot 31 is followed by slot 0.
				conduit.nextToBeWritten = (conduit.nextToBeWritten + 1) % 32;
				this.numberUnread++;
				if (this.consumerIsWaiting)
				{
					java.lang.Object.instancehelper_notifyAll(this);
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			159, 177, 104, 140, 168, 135, 177, 34, 97, 130, 
			104, 140, 103, 142, 104, 134, 142, 122
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		public virtual Item read()
		{
			// A stored producer error is thrown before any buffered item is returned. This happens
			// on this call and every later one, because the field is never cleared.
			if (this.exception != null)
			{
				throw this.exception;
			}
			while (this.numberUnread == 0 && this.exception == null)
			{
				try
				{
					this.consumerIsWaiting = true;
					java.lang.Object.instancehelper_wait(this);
				}
				catch (java.lang.InterruptedException)
				{
				}
			}
			if (this.exception != null)
			{
				throw this.exception;
			}
			this.consumerIsWaiting = false;
			// The count is updated and the producer is woken before the slot is read. That is
			// harmless because the monitor stays held until return, so the producer cannot refill
			// the slot in between.
			this.numberUnread--;
			if (this.producerIsWaiting)
			{
				java.lang.Object.instancehelper_notifyAll(this);
			}
			Item result = this.items[this.firstUnread];
			Conduit conduit = this;
			conduit.firstUnread = (conduit.firstUnread + 1) % 32;
			return result;
		}

		[LineNumberTable(new byte[]
		{
			18, 103, 103, 104, 136
		})]
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		public virtual void close()
		{
			this.closed = true;
			// Resetting the count lets a blocked producer leave its wait loop, since 0 is not
			// above 28, and then see that the conduit is closed.
			this.numberUnread = 0;
			if (this.producerIsWaiting)
			{
				java.lang.Object.instancehelper_notifyAll(this);
			}
		}

		[MethodImpl(MethodImplOptions.Synchronized)]
		public virtual bool isClosed()
		{
			return this.closed;
		}

		[LineNumberTable(new byte[]
		{
			74, 105
		})]
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		public virtual void finish()
		{
			// The null item is the end-of-sequence marker that the consumer reads back. It goes
			// through write, so it can block while the buffer is full.
			this.write(null);
		}

		[LineNumberTable(new byte[]
		{
			86, 135, 104, 136
		})]
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.Synchronized)]
		public virtual void signalProducerError(XPathException exception)
		{
			this.exception = exception;
			if (this.consumerIsWaiting)
			{
				java.lang.Object.instancehelper_notifyAll(this);
			}
		}

		internal Item[] items;

		internal int numberUnread;

		internal int firstUnread;

		internal int nextToBeWritten;

		internal bool consumerIsWaiting;

		internal bool producerIsWaiting;

		internal bool closed;

		internal XPathException exception;
	}
}
