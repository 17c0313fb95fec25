// Stand-in for the Java class library's java.util.ArrayList, over a .NET List.
namespace java.util
{
	[global::System.Serializable]
	public class ArrayList : AbstractList, RandomAccess, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		internal global::System.Collections.Generic.List<object> items;

		public ArrayList()
		{
			items = new global::System.Collections.Generic.List<object>();
		}

		public ArrayList(int capacity)
		{
			if (capacity < 0)
			{
				throw new java.lang.IllegalArgumentException("Illegal Capacity: " + capacity);
			}
			items = new global::System.Collections.Generic.List<object>(capacity);
		}

		public ArrayList(Collection c)
		{
			items = new global::System.Collections.Generic.List<object>(c.toArray());
		}

		// Called by the compiler of these files to make sure the class is initialised; .NET does that itself.
		public static void __clinit()
		{
		}

		public override int size()
		{
			return items.Count;
		}

		public override object get(int index)
		{
			check(index, items.Count);
			return items[index];
		}

		public override object set(int index, object obj)
		{
			check(index, items.Count);
			object old = items[index];
			items[index] = obj;
			return old;
		}

		public override bool add(object obj)
		{
			items.Add(obj);
			return true;
		}

		public override void add(int index, object obj)
		{
			if (index < 0 || index > items.Count)
			{
				throw new java.lang.IndexOutOfBoundsException("Index: " + index + ", Size: " + items.Count);
			}
			items.Insert(index, obj);
		}

		public override object remove(int index)
		{
			check(index, items.Count);
			object old = items[index];
			items.RemoveAt(index);
			return old;
		}

		public override bool remove(object obj)
		{
			int i = indexOf(obj);
			if (i < 0)
			{
				return false;
			}
			items.RemoveAt(i);
			return true;
		}

		public override int indexOf(object obj)
		{
			for (int i = 0; i < items.Count; i++)
			{
				if (Equals(obj, items[i]))
				{
					return i;
				}
			}
			return -1;
		}

		public override bool addAll(Collection c)
		{
			object[] a = c.toArray();
			items.AddRange(a);
			return a.Length != 0;
		}

		public override bool addAll(int index, Collection c)
		{
			object[] a = c.toArray();
			// A bad index throws .NET's ArgumentOutOfRangeException, not Java's
			// IndexOutOfBoundsException.
			items.InsertRange(index, a);
			return a.Length != 0;
		}

		public override void clear()
		{
			items.Clear();
		}

		public override object[] toArray()
		{
			return items.ToArray();
		}

		public virtual void ensureCapacity(int capacity)
		{
			if (items.Capacity < capacity)
			{
				items.Capacity = capacity;
			}
		}

		public virtual void trimToSize()
		{
			items.TrimExcess();
		}

		public virtual void removeRange(int from, int to)
		{
			// Bad bounds throw .NET exceptions, not IndexOutOfBoundsException.
			items.RemoveRange(from, to - from);
		}

		public override void sort(Comparator c)
		{
			object[] a = items.ToArray();
			Arrays.sort(a, c);
			items.Clear();
			items.AddRange(a);
		}

		protected internal override object clone()
		{
			ArrayList copy = (ArrayList)base.clone();
			copy.items = new global::System.Collections.Generic.List<object>(items);
			return copy;
		}
	}
}
