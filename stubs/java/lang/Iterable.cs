// Stand-in for the Java class library's java.lang.Iterable, with its default methods.
namespace java.lang
{
	public interface Iterable : global::System.Collections.IEnumerable
	{
		java.util.Iterator iterator();

		// Lets .NET foreach walk any Iterable through its Java iterator.
		global::System.Collections.IEnumerator global::System.Collections.IEnumerable.GetEnumerator()
		{
			return new ikvm.lang.IterableEnumerator(this);
		}

		void forEach(java.util.function.Consumer action)
		{
			__DefaultMethods.forEach(this, action);
		}

		java.util.Spliterator spliterator()
		{
			return __DefaultMethods.spliterator(this);
		}

		// The compiler of these files calls the default bodies under these two names.
		public static void defaultForEach(Iterable self, java.util.function.Consumer action)
		{
			__DefaultMethods.forEach(self, action);
		}

		public static java.util.Spliterator defaultSpliterator(Iterable self)
		{
			return __DefaultMethods.spliterator(self);
		}

		public static class __DefaultMethods
		{
			public static void forEach(Iterable self, java.util.function.Consumer action)
			{
				java.util.Iterator it = self.iterator();
				while (it.hasNext())
				{
					action.accept(it.next());
				}
			}

			public static java.util.Spliterator spliterator(Iterable self)
			{
				return new java.util.Spliterator.__IteratorSpliterator(self.iterator());
			}
		}
	}
}
