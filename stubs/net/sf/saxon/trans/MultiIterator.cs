// Stand-in for the base engine's MultiIterator: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class MultiIterator : java.lang.Object
	{
		public MultiIterator()
		{
		}

		public MultiIterator(object arg0)
		{
			if (arg0 is global::java.util.List)
			{
				global::java.util.List list = (global::java.util.List)arg0;
				this.array = new global::java.util.Iterator[list.size()];
				for (int i = 0; i < array.Length; i++)
				{
					array[i] = (global::java.util.Iterator)list.get(i);
				}
			}
			else
			{
				this.array = (global::java.util.Iterator[])arg0;
			}
		}

		private global::java.util.Iterator[] array;

		private int current;

		public virtual bool hasNext()
		{
			while (current < array.Length)
			{
				if (array[current].hasNext())
				{
					return true;
				}
				current++;
			}
			return false;
		}

		public virtual object next()
		{
			if (!hasNext())
			{
				throw new global::java.util.NoSuchElementException();
			}
			return array[current].next();
		}
	}
}
