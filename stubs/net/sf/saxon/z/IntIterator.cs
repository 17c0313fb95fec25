// Stand-in for the base engine's IntIterator: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntIterator : java.lang.Object
	{
		// the numbers still to come, taken when the iterator is made
		private readonly global::System.Collections.Generic.Queue<int> values;

		public IntIterator(global::System.Collections.Generic.IEnumerable<int> values)
		{
			this.values = new global::System.Collections.Generic.Queue<int>(values);
		}

		public virtual bool hasNext()
		{
			return values.Count > 0;
		}

		public virtual int next()
		{
			return values.Dequeue();
		}
	}
}
