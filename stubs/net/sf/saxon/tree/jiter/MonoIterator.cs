// Stand-in for the base engine's MonoIterator: a java.util.Iterator over one object.
namespace net.sf.saxon.tree.jiter
{
	public class MonoIterator : java.lang.Object, java.util.Iterator
	{
		private readonly object thing;
		private bool gone;

		public MonoIterator(object thing)
		{
			this.thing = thing;
		}

		public virtual bool hasNext()
		{
			return !gone;
		}

		public virtual object next()
		{
			if (gone)
			{
				throw new java.util.NoSuchElementException();
			}
			gone = true;
			return thing;
		}
	}
}
