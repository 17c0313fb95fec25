// Stand-in for the Java class library's java.util.Vector: an ArrayList with the old Vector members.
namespace java.util
{
	[global::System.Serializable]
	public class Vector : ArrayList
	{
		public Vector()
		{
		}

		public Vector(int capacity) : base(capacity)
		{
		}

		public Vector(Collection c) : base(c)
		{
		}

		public virtual void addElement(object obj)
		{
			add(obj);
		}

		public virtual object elementAt(int index)
		{
			return get(index);
		}

		public virtual object firstElement()
		{
			if (items.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return items[0];
		}

		public virtual object lastElement()
		{
			if (items.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return items[items.Count - 1];
		}

		public virtual void removeElementAt(int index)
		{
			remove(index);
		}

		public virtual bool removeElement(object obj)
		{
			return remove(obj);
		}

		public virtual void removeAllElements()
		{
			clear();
		}

		public virtual void insertElementAt(object obj, int index)
		{
			add(index, obj);
		}

		public virtual void setElementAt(object obj, int index)
		{
			set(index, obj);
		}

		/// <summary>
		/// A negative size empties the list here, where Java throws.
		/// </summary>
		public virtual void setSize(int size)
		{
			while (items.Count > size)
			{
				items.RemoveAt(items.Count - 1);
			}
			while (items.Count < size)
			{
				items.Add(null);
			}
		}

		public virtual Enumeration elements()
		{
			return Collections.enumeration(this);
		}
	}
}
