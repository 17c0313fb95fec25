// Stand-in for the Java class library's java.util.LinkedList: a list and deque over a .NET List.
namespace java.util
{
	[global::System.Serializable]
	public class LinkedList : ArrayList, Deque
	{
		public LinkedList()
		{
		}

		public LinkedList(Collection c) : base(c)
		{
		}

		public virtual void addFirst(object obj)
		{
			items.Insert(0, obj);
		}

		public virtual void addLast(object obj)
		{
			items.Add(obj);
		}

		public virtual object getFirst()
		{
			if (items.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return items[0];
		}

		public virtual object getLast()
		{
			if (items.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return items[items.Count - 1];
		}

		public virtual object removeFirst()
		{
			object first = getFirst();
			items.RemoveAt(0);
			return first;
		}

		public virtual object removeLast()
		{
			object last = getLast();
			items.RemoveAt(items.Count - 1);
			return last;
		}

		public virtual object peekFirst()
		{
			return items.Count == 0 ? null : items[0];
		}

		public virtual object peekLast()
		{
			return items.Count == 0 ? null : items[items.Count - 1];
		}

		public virtual object pollFirst()
		{
			return items.Count == 0 ? null : removeFirst();
		}

		public virtual object pollLast()
		{
			return items.Count == 0 ? null : removeLast();
		}

		public virtual bool offer(object obj)
		{
			items.Add(obj);
			return true;
		}

		public virtual object poll()
		{
			return pollFirst();
		}

		public virtual object peek()
		{
			return peekFirst();
		}

		public virtual object element()
		{
			return getFirst();
		}

		public virtual object remove()
		{
			return removeFirst();
		}

		public virtual void push(object obj)
		{
			addFirst(obj);
		}

		public virtual object pop()
		{
			return removeFirst();
		}
	}
}
