// Stand-in for the runtime helper ikvm.lang.IterableEnumerator: a .NET enumerator over a Java Iterable.
namespace ikvm.lang
{
	public sealed class IterableEnumerator : global::System.Collections.IEnumerator
	{
		private readonly global::java.lang.Iterable iterable;
		private global::java.util.Iterator iterator;
		private object current;

		public IterableEnumerator(global::java.lang.Iterable iterable)
		{
			this.iterable = iterable;
			iterator = iterable.iterator();
		}

		public IterableEnumerator(global::java.util.Iterator iterator)
		{
			this.iterator = iterator;
		}

		public object Current
		{
			get { return current; }
		}

		public bool MoveNext()
		{
			if (!iterator.hasNext())
			{
				return false;
			}
			current = iterator.next();
			return true;
		}

		public void Reset()
		{
			if (iterable == null)
			{
				throw new global::System.NotSupportedException();
			}
			iterator = iterable.iterator();
		}
	}
}
