// Stand-in for the Java class library's java.util.TreeMap, over a .NET SortedDictionary.
namespace java.util
{
	[global::System.Serializable]
	public class TreeMap : AbstractMap, SortedMap, java.lang.Cloneable, java.io.Serializable.__Interface
	{
		private readonly Comparator cmp;

		public TreeMap() : this((Comparator)null)
		{
		}

		public TreeMap(Comparator comparator) : base(new global::System.Collections.Generic.SortedDictionary<object, object>(new Comparator.__Comparer(comparator)))
		{
			cmp = comparator;
		}

		public TreeMap(Map m) : this((Comparator)null)
		{
			putAll(m);
		}

		internal override global::System.Collections.Generic.IDictionary<object, object> newDictionary()
		{
			return new global::System.Collections.Generic.SortedDictionary<object, object>(new Comparator.__Comparer(cmp));
		}

		public virtual Comparator comparator()
		{
			return cmp;
		}

		public virtual object firstKey()
		{
			if (dict.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return keyArray()[0];
		}

		public virtual object lastKey()
		{
			if (dict.Count == 0)
			{
				throw new NoSuchElementException();
			}
			return keyArray()[dict.Count - 1];
		}

		// The greatest key for which keep(compare(key, k)) holds when scanning downwards, or the least
		// when scanning upwards.
		private object find(object k, global::System.Func<int, bool> keep, bool downwards)
		{
			Comparator.__Comparer c = new Comparator.__Comparer(cmp);
			object[] keys = keyArray();
			object found = null;
			foreach (object key in keys)
			{
				if (keep(c.Compare(key, k)))
				{
					found = key;
					if (!downwards)
					{
						break;
					}
				}
			}
			return found;
		}

		public virtual object floorKey(object key)
		{
			return find(key, r => r <= 0, true);
		}

		public virtual object lowerKey(object key)
		{
			return find(key, r => r < 0, true);
		}

		public virtual object ceilingKey(object key)
		{
			return find(key, r => r >= 0, false);
		}

		public virtual object higherKey(object key)
		{
			return find(key, r => r > 0, false);
		}

		public virtual SortedMap headMap(object toKey)
		{
			// headMap and tailMap give copies here; Java gives views, through which writes reach
			// this map.
			TreeMap m = new TreeMap(cmp);
			Comparator.__Comparer c = new Comparator.__Comparer(cmp);
			foreach (object k in keyArray())
			{
				if (c.Compare(k, toKey) < 0)
				{
					m.put(k, get(k));
				}
			}
			return m;
		}

		public virtual SortedMap tailMap(object fromKey)
		{
			TreeMap m = new TreeMap(cmp);
			Comparator.__Comparer c = new Comparator.__Comparer(cmp);
			foreach (object k in keyArray())
			{
				if (c.Compare(k, fromKey) >= 0)
				{
					m.put(k, get(k));
				}
			}
			return m;
		}
	}
}
