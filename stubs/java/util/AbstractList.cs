// Stand-in for the Java class library's java.util.AbstractList, written over get(int) and size().
namespace java.util
{
	[global::System.Serializable]
	public abstract class AbstractList : AbstractCollection, List
	{
		public abstract object get(int index);

		public override bool add(object obj)
		{
			add(size(), obj);
			return true;
		}

		public virtual object set(int index, object obj)
		{
			throw new java.lang.UnsupportedOperationException();
		}

		public virtual void add(int index, object obj)
		{
			throw new java.lang.UnsupportedOperationException();
		}

		public virtual object remove(int index)
		{
			throw new java.lang.UnsupportedOperationException();
		}

		public virtual int indexOf(object obj)
		{
			int n = size();
			for (int i = 0; i < n; i++)
			{
				if (Equals(obj, get(i)))
				{
					return i;
				}
			}
			return -1;
		}

		public virtual int lastIndexOf(object obj)
		{
			for (int i = size() - 1; i >= 0; i--)
			{
				if (Equals(obj, get(i)))
				{
					return i;
				}
			}
			return -1;
		}

		public override bool contains(object obj)
		{
			return indexOf(obj) >= 0;
		}

		public virtual bool addAll(int index, Collection c)
		{
			object[] a = c.toArray();
			foreach (object obj in a)
			{
				add(index++, obj);
			}
			return a.Length != 0;
		}

		public override void clear()
		{
			for (int i = size() - 1; i >= 0; i--)
			{
				remove(i);
			}
		}

		public override Iterator iterator()
		{
			return new ListItr(this, 0);
		}

		public virtual ListIterator listIterator()
		{
			return new ListItr(this, 0);
		}

		public virtual ListIterator listIterator(int index)
		{
			// No range check here; Java throws IndexOutOfBoundsException for an index outside 0 to
			// size.
			return new ListItr(this, index);
		}

		public virtual List subList(int from, int to)
		{
			return new SubList(this, from, to);
		}

		public virtual void sort(Comparator c)
		{
			object[] a = toArray();
			Arrays.sort(a, c);
			for (int i = 0; i < a.Length; i++)
			{
				set(i, a[i]);
			}
		}

		public override bool equals(object obj)
		{
			if (ReferenceEquals(obj, this))
			{
				return true;
			}
			if (!(obj is List other) || other.size() != size())
			{
				return false;
			}
			for (int i = 0; i < size(); i++)
			{
				if (!Equals(get(i), other.get(i)))
				{
					return false;
				}
			}
			return true;
		}

		public override int hashCode()
		{
			int h = 1;
			for (int i = 0; i < size(); i++)
			{
				object element = get(i);
				h = 31 * h + (element == null ? 0 : element.GetHashCode());
			}
			return h;
		}

		/// <summary>
		/// No modification count here, so changes made outside the iterator go unnoticed; Java's
		/// iterator throws ConcurrentModificationException.
		/// </summary>
		private sealed class ListItr : java.lang.Object, ListIterator
		{
			private readonly AbstractList list;
			private int cursor;
			private int last = -1;

			internal ListItr(AbstractList list, int index)
			{
				this.list = list;
				cursor = index;
			}

			public bool hasNext()
			{
				return cursor < list.size();
			}

			public object next()
			{
				if (cursor >= list.size())
				{
					throw new NoSuchElementException();
				}
				last = cursor;
				return list.get(cursor++);
			}

			public bool hasPrevious()
			{
				return cursor > 0;
			}

			public object previous()
			{
				if (cursor <= 0)
				{
					throw new NoSuchElementException();
				}
				last = --cursor;
				return list.get(cursor);
			}

			public int nextIndex()
			{
				return cursor;
			}

			public int previousIndex()
			{
				return cursor - 1;
			}

			public void remove()
			{
				if (last < 0)
				{
					throw new java.lang.IllegalStateException();
				}
				list.remove(last);
				if (last < cursor)
				{
					cursor--;
				}
				last = -1;
			}

			public void set(object obj)
			{
				if (last < 0)
				{
					throw new java.lang.IllegalStateException();
				}
				list.set(last, obj);
			}

			public void add(object obj)
			{
				list.add(cursor++, obj);
				last = -1;
			}
		}

		private sealed class SubList : AbstractList
		{
			private readonly AbstractList parent;
			private readonly int offset;
			private int count;

			internal SubList(AbstractList parent, int from, int to)
			{
				// from greater than to throws IndexOutOfBoundsException here; Java throws
				// IllegalArgumentException.
				if (from < 0 || to > parent.size() || from > to)
				{
					throw new java.lang.IndexOutOfBoundsException("fromIndex: " + from + ", toIndex: " + to);
				}
				this.parent = parent;
				offset = from;
				count = to - from;
			}

			public override object get(int index)
			{
				check(index, count);
				return parent.get(offset + index);
			}

			public override object set(int index, object obj)
			{
				check(index, count);
				return parent.set(offset + index, obj);
			}

			public override void add(int index, object obj)
			{
				check(index, count + 1);
				parent.add(offset + index, obj);
				count++;
			}

			public override object remove(int index)
			{
				check(index, count);
				count--;
				return parent.remove(offset + index);
			}

			public override int size()
			{
				return count;
			}
		}

		internal static void check(int index, int size)
		{
			if (index < 0 || index >= size)
			{
				throw new java.lang.IndexOutOfBoundsException("Index: " + index + ", Size: " + size);
			}
		}
	}
}
