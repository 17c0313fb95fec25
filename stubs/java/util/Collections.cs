// Stand-in for the Java class library's java.util.Collections (the members these files call).
namespace java.util
{
	public static class Collections
	{
		public static readonly List EMPTY_LIST = new EmptyList();
		/// <summary>
		/// These are shared and writable, so an add or put changes every later emptySet or
		/// emptyMap; Java's throw UnsupportedOperationException.
		/// </summary>
		public static readonly Set EMPTY_SET = new HashSet();
		public static readonly Map EMPTY_MAP = new HashMap();

		private sealed class EmptyList : AbstractList, RandomAccess
		{
			public override object get(int index)
			{
				throw new java.lang.IndexOutOfBoundsException("Index: " + index);
			}

			public override int size()
			{
				return 0;
			}
		}

		public static List emptyList()
		{
			return EMPTY_LIST;
		}

		public static Set emptySet()
		{
			return EMPTY_SET;
		}

		public static Map emptyMap()
		{
			return EMPTY_MAP;
		}

		public static Iterator emptyIterator()
		{
			return EMPTY_LIST.iterator();
		}

		public static List singletonList(object obj)
		{
			// Java's singleton and nCopies collections are immutable, but these are ordinary ones
			// that can grow.
			ArrayList list = new ArrayList(1);
			list.add(obj);
			return list;
		}

		public static Set singleton(object obj)
		{
			HashSet set = new HashSet();
			set.add(obj);
			return set;
		}

		public static Map singletonMap(object key, object value)
		{
			HashMap map = new HashMap();
			map.put(key, value);
			return map;
		}

		public static List nCopies(int n, object obj)
		{
			ArrayList list = new ArrayList(n);
			for (int i = 0; i < n; i++)
			{
				list.add(obj);
			}
			return list;
		}

		// The unmodifiable and synchronized wrappers hand back the collection itself.
		public static List unmodifiableList(List list)
		{
			return list;
		}

		public static Set unmodifiableSet(Set set)
		{
			return set;
		}

		public static Map unmodifiableMap(Map map)
		{
			return map;
		}

		public static Collection unmodifiableCollection(Collection c)
		{
			return c;
		}

		public static List synchronizedList(List list)
		{
			return list;
		}

		public static Map synchronizedMap(Map map)
		{
			return map;
		}

		public static Set synchronizedSet(Set set)
		{
			return set;
		}

		public static void sort(List list)
		{
			list.sort(null);
		}

		public static void sort(List list, Comparator c)
		{
			list.sort(c);
		}

		public static void reverse(List list)
		{
			for (int i = 0, j = list.size() - 1; i < j; i++, j--)
			{
				object t = list.get(i);
				list.set(i, list.get(j));
				list.set(j, t);
			}
		}

		public static void swap(List list, int i, int j)
		{
			list.set(i, list.set(j, list.get(i)));
		}

		public static bool addAll(Collection c, params object[] items)
		{
			bool changed = false;
			foreach (object obj in items)
			{
				changed |= c.add(obj);
			}
			return changed;
		}

		public static bool disjoint(Collection a, Collection b)
		{
			Iterator it = a.iterator();
			while (it.hasNext())
			{
				if (b.contains(it.next()))
				{
					return false;
				}
			}
			return true;
		}

		public static object max(Collection c)
		{
			return max(c, null);
		}

		public static object max(Collection c, Comparator cmp)
		{
			Comparator.__Comparer order = new Comparator.__Comparer(cmp);
			Iterator it = c.iterator();
			object best = it.next();
			while (it.hasNext())
			{
				object candidate = it.next();
				if (order.Compare(candidate, best) > 0)
				{
					best = candidate;
				}
			}
			return best;
		}

		public static object min(Collection c)
		{
			return min(c, null);
		}

		public static object min(Collection c, Comparator cmp)
		{
			Comparator.__Comparer order = new Comparator.__Comparer(cmp);
			Iterator it = c.iterator();
			object best = it.next();
			while (it.hasNext())
			{
				object candidate = it.next();
				if (order.Compare(candidate, best) < 0)
				{
					best = candidate;
				}
			}
			return best;
		}

		public static int frequency(Collection c, object obj)
		{
			int n = 0;
			Iterator it = c.iterator();
			while (it.hasNext())
			{
				if (Equals(obj, it.next()))
				{
					n++;
				}
			}
			return n;
		}

		public static Comparator reverseOrder()
		{
			return Comparator.reverseOrder();
		}

		public static Comparator reverseOrder(Comparator c)
		{
			return c == null ? Comparator.reverseOrder() : c.reversed();
		}

		public static Enumeration enumeration(Collection c)
		{
			return new IteratorEnumeration(c.iterator());
		}

		public static ArrayList list(Enumeration e)
		{
			ArrayList list = new ArrayList();
			while (e.hasMoreElements())
			{
				list.add(e.nextElement());
			}
			return list;
		}

		private sealed class IteratorEnumeration : java.lang.Object, Enumeration
		{
			private readonly Iterator it;

			internal IteratorEnumeration(Iterator it)
			{
				this.it = it;
			}

			public bool hasMoreElements()
			{
				return it.hasNext();
			}

			public object nextElement()
			{
				return it.next();
			}
		}
	}
}
