// Stand-in for the Java class library's java.util.concurrent.LinkedBlockingQueue: a queue, bounded or
// not, whose takers wait for elements and whose putters wait for room.
namespace java.util.concurrent
{
	public class LinkedBlockingQueue : java.util.AbstractCollection, BlockingQueue
	{
		private readonly global::System.Collections.Generic.LinkedList<object> items = new global::System.Collections.Generic.LinkedList<object>();
		private readonly int capacity;

		public LinkedBlockingQueue() : this(int.MaxValue)
		{
		}

		public LinkedBlockingQueue(int capacity)
		{
			if (capacity <= 0)
			{
				throw new java.lang.IllegalArgumentException();
			}
			this.capacity = capacity;
		}

		public override int size()
		{
			lock (items)
			{
				return items.Count;
			}
		}

		public override java.util.Iterator iterator()
		{
			lock (items)
			{
				object[] copy = new object[items.Count];
				items.CopyTo(copy, 0);
				// Removing through the iterator drops the first equal element, which with
				// duplicates may not be the one returned; Java removes that very node.
				return new SnapshotIterator(copy, obj => remove(obj));
			}
		}

		public override bool remove(object obj)
		{
			lock (items)
			{
				bool removed = items.Remove(obj);
				global::System.Threading.Monitor.PulseAll(items);
				return removed;
			}
		}

		public override void clear()
		{
			lock (items)
			{
				items.Clear();
				global::System.Threading.Monitor.PulseAll(items);
			}
		}

		public override bool add(object obj)
		{
			if (!offer(obj))
			{
				throw new java.lang.IllegalStateException("Queue full");
			}
			return true;
		}

		public virtual bool offer(object obj)
		{
			return offer(obj, 0, TimeUnit.MILLISECONDS);
		}

		public virtual bool offer(object obj, long timeout, TimeUnit unit)
		{
			if (obj == null)
			{
				throw new java.lang.NullPointerException();
			}
			global::System.DateTime end = global::System.DateTime.UtcNow.AddMilliseconds(unit.toMillis(timeout));
			lock (items)
			{
				while (items.Count >= capacity)
				{
					global::System.TimeSpan left = end - global::System.DateTime.UtcNow;
					if (left <= global::System.TimeSpan.Zero)
					{
						return false;
					}
					global::System.Threading.Monitor.Wait(items, left);
				}
				items.AddLast(obj);
				global::System.Threading.Monitor.PulseAll(items);
				return true;
			}
		}

		/// <summary>
		/// Null is not rejected here, unlike offer and Java's put, which throw
		/// NullPointerException.
		/// </summary>
		public virtual void put(object obj)
		{
			lock (items)
			{
				while (items.Count >= capacity)
				{
					global::System.Threading.Monitor.Wait(items);
				}
				items.AddLast(obj);
				global::System.Threading.Monitor.PulseAll(items);
			}
		}

		public virtual object take()
		{
			lock (items)
			{
				while (items.Count == 0)
				{
					global::System.Threading.Monitor.Wait(items);
				}
				return removeHead();
			}
		}

		private object removeHead()
		{
			object head = items.First.Value;
			items.RemoveFirst();
			global::System.Threading.Monitor.PulseAll(items);
			return head;
		}

		public virtual object poll()
		{
			lock (items)
			{
				return items.Count == 0 ? null : removeHead();
			}
		}

		public virtual object poll(long timeout, TimeUnit unit)
		{
			global::System.DateTime end = global::System.DateTime.UtcNow.AddMilliseconds(unit.toMillis(timeout));
			lock (items)
			{
				while (items.Count == 0)
				{
					global::System.TimeSpan left = end - global::System.DateTime.UtcNow;
					if (left <= global::System.TimeSpan.Zero)
					{
						return null;
					}
					global::System.Threading.Monitor.Wait(items, left);
				}
				return removeHead();
			}
		}

		public virtual object peek()
		{
			lock (items)
			{
				return items.Count == 0 ? null : items.First.Value;
			}
		}

		public virtual object element()
		{
			object head = peek();
			if (head == null)
			{
				throw new java.util.NoSuchElementException();
			}
			return head;
		}

		public virtual object remove()
		{
			object head = poll();
			if (head == null)
			{
				throw new java.util.NoSuchElementException();
			}
			return head;
		}

		public virtual int remainingCapacity()
		{
			lock (items)
			{
				return capacity - items.Count;
			}
		}
	}
}
