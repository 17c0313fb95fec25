// Stand-in for the Java class library's java.util.Spliterator.
namespace java.util
{
	public interface Spliterator
	{
		bool tryAdvance(java.util.function.Consumer action);

		Spliterator trySplit();

		long estimateSize();

		int characteristics();

		void forEachRemaining(java.util.function.Consumer action)
		{
			while (tryAdvance(action))
			{
			}
		}

		public sealed class __IteratorSpliterator : java.lang.Object, Spliterator
		{
			private readonly Iterator it;

			public __IteratorSpliterator(Iterator it)
			{
				this.it = it;
			}

			public bool tryAdvance(java.util.function.Consumer action)
			{
				if (!it.hasNext())
				{
					return false;
				}
				action.accept(it.next());
				return true;
			}

			public Spliterator trySplit()
			{
				return null;
			}

			public long estimateSize()
			{
				return long.MaxValue;
			}

			public int characteristics()
			{
				return 0;
			}
		}
	}
}
