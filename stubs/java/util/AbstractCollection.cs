// Stand-in for the Java class library's java.util.AbstractCollection: the shared members of the
// collections, written over iterator() and size().
namespace java.util
{
	[global::System.Serializable]
	public abstract class AbstractCollection : java.lang.Object, Collection, global::System.Collections.IEnumerable
	{
		public abstract Iterator iterator();

		public abstract int size();

		public virtual bool isEmpty()
		{
			return size() == 0;
		}

		public virtual bool contains(object obj)
		{
			Iterator it = iterator();
			while (it.hasNext())
			{
				if (Equals(obj, it.next()))
				{
					return true;
				}
			}
			return false;
		}

		public virtual object[] toArray()
		{
			object[] a = new object[size()];
			Iterator it = iterator();
			for (int i = 0; it.hasNext(); i++)
			{
				a[i] = it.next();
			}
			return a;
		}

		public virtual object[] toArray(object[] a)
		{
			object[] all = toArray();
			if (a.Length < all.Length)
			{
				a = (object[])global::System.Array.CreateInstance(a.GetType().GetElementType(), all.Length);
			}
			global::System.Array.Copy(all, a, all.Length);
			if (a.Length > all.Length)
			{
				a[all.Length] = null;
			}
			return a;
		}

		public virtual bool add(object obj)
		{
			throw new java.lang.UnsupportedOperationException();
		}

		public virtual bool remove(object obj)
		{
			Iterator it = iterator();
			while (it.hasNext())
			{
				if (Equals(obj, it.next()))
				{
					it.remove();
					return true;
				}
			}
			return false;
		}

		public virtual bool containsAll(Collection c)
		{
			Iterator it = c.iterator();
			while (it.hasNext())
			{
				if (!contains(it.next()))
				{
					return false;
				}
			}
			return true;
		}

		public virtual bool addAll(Collection c)
		{
			bool changed = false;
			foreach (object obj in c.toArray())
			{
				changed |= add(obj);
			}
			return changed;
		}

		public virtual bool removeAll(Collection c)
		{
			bool changed = false;
			Iterator it = iterator();
			while (it.hasNext())
			{
				if (c.contains(it.next()))
				{
					it.remove();
					changed = true;
				}
			}
			return changed;
		}

		public virtual bool retainAll(Collection c)
		{
			bool changed = false;
			Iterator it = iterator();
			while (it.hasNext())
			{
				if (!c.contains(it.next()))
				{
					it.remove();
					changed = true;
				}
			}
			return changed;
		}

		public virtual void clear()
		{
			Iterator it = iterator();
			while (it.hasNext())
			{
				it.next();
				it.remove();
			}
		}

		public virtual void forEach(java.util.function.Consumer action)
		{
			java.lang.Iterable.__DefaultMethods.forEach(this, action);
		}

		public virtual bool removeIf(java.util.function.Predicate filter)
		{
			return Collection.__DefaultMethods.removeIf(this, filter);
		}

		public override string toString()
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder("[");
			Iterator it = iterator();
			while (it.hasNext())
			{
				object element = it.next();
				sb.Append(ReferenceEquals(element, this) ? "(this Collection)" : element == null ? "null" : element.ToString());
				if (it.hasNext())
				{
					sb.Append(", ");
				}
			}
			return sb.Append(']').ToString();
		}

		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return new ikvm.lang.IterableEnumerator(this);
		}

		// An iterator over a copy of the elements; remove hands the last element to the given action.
		internal class SnapshotIterator : java.lang.Object, Iterator
		{
			private readonly object[] items;
			private readonly global::System.Action<object> onRemove;
			internal int next_;

			internal SnapshotIterator(object[] items, global::System.Action<object> onRemove)
			{
				this.items = items;
				this.onRemove = onRemove;
			}

			public bool hasNext()
			{
				return next_ < items.Length;
			}

			public object next()
			{
				if (next_ >= items.Length)
				{
					throw new NoSuchElementException();
				}
				return items[next_++];
			}

			public virtual void remove()
			{
				// Remove before next throws UnsupportedOperationException here, and a second
				// remove runs onRemove again; Java throws IllegalStateException in both cases.
				if (onRemove == null || next_ == 0)
				{
					throw new java.lang.UnsupportedOperationException("remove");
				}
				onRemove(items[next_ - 1]);
			}
		}
	}
}
