// Stand-in for the Java class library's java.util.Comparator, with its default and static methods.
namespace java.util
{
	public interface Comparator
	{
		int compare(object a, object b);

		bool equals(object obj)
		{
			return ReferenceEquals(this, obj);
		}

		Comparator reversed()
		{
			return __DefaultMethods.reversed(this);
		}

		Comparator thenComparing(Comparator other)
		{
			return __DefaultMethods.thenComparing(this, other);
		}

		public static class __DefaultMethods
		{
			public static Comparator reversed(Comparator self)
			{
				return new __Lambda((a, b) => self.compare(b, a));
			}

			public static Comparator thenComparing(Comparator self, Comparator other)
			{
				// A null other fails here only when the first comparison ties, whereas Java
				// rejects it at once.
				return new __Lambda((a, b) =>
				{
					int c = self.compare(a, b);
					return c != 0 ? c : other.compare(a, b);
				});
			}

			public static Comparator thenComparing(Comparator self, java.util.function.Function key, Comparator keyComparator)
			{
				return thenComparing(self, new __Lambda((a, b) => keyComparator.compare(key.apply(a), key.apply(b))));
			}

			public static Comparator thenComparing(Comparator self, java.util.function.Function key)
			{
				return thenComparing(self, comparing(key));
			}

			public static Comparator thenComparingInt(Comparator self, java.util.function.ToIntFunction key)
			{
				return thenComparing(self, comparingInt(key));
			}

			public static Comparator thenComparingLong(Comparator self, java.util.function.ToLongFunction key)
			{
				return thenComparing(self, new __Lambda((a, b) => java.lang.Long.compare(key.applyAsLong(a), key.applyAsLong(b))));
			}

			public static Comparator thenComparingDouble(Comparator self, java.util.function.ToDoubleFunction key)
			{
				return thenComparing(self, new __Lambda((a, b) => java.lang.Double.compare(key.applyAsDouble(a), key.applyAsDouble(b))));
			}
		}

		public static Comparator naturalOrder()
		{
			return new __Lambda(java.lang.Comparable.__Helper.compareTo);
		}

		public static Comparator reverseOrder()
		{
			return new __Lambda((a, b) => java.lang.Comparable.__Helper.compareTo(b, a));
		}

		public static Comparator comparing(java.util.function.Function key)
		{
			// A null key function fails only when comparing, not here as it would in Java.
			return new __Lambda((a, b) => java.lang.Comparable.__Helper.compareTo(key.apply(a), key.apply(b)));
		}

		public static Comparator comparingInt(java.util.function.ToIntFunction key)
		{
			return new __Lambda((a, b) => java.lang.Integer.compare(key.applyAsInt(a), key.applyAsInt(b)));
		}

		// A comparator made from a .NET function, also usable where .NET wants an IComparer.
		public sealed class __Lambda : java.lang.Object, Comparator, global::System.Collections.Generic.IComparer<object>
		{
			private readonly global::System.Func<object, object, int> f;

			public __Lambda(global::System.Func<object, object, int> f)
			{
				this.f = f;
			}

			public int compare(object a, object b)
			{
				return f(a, b);
			}

			public int Compare(object a, object b)
			{
				return f(a, b);
			}
		}

		// Adapts a Comparator, or natural order when it is null, to .NET's IComparer.
		public sealed class __Comparer : global::System.Collections.Generic.IComparer<object>
		{
			private readonly Comparator c;

			public __Comparer(Comparator c)
			{
				this.c = c;
			}

			public int Compare(object a, object b)
			{
				return c != null ? c.compare(a, b) : java.lang.Comparable.__Helper.compareTo(a, b);
			}
		}
	}
}
