// Stand-in for the base engine's IntSingletonSet: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntSingletonSet : net.sf.saxon.z.IntSet
	{
		public IntSingletonSet()
		{
		}

		public IntSingletonSet(int arg0)
		{
			this.value = arg0;
		}

		private int value;

		public override bool contains(object arg0)
		{
			return System.Convert.ToInt32(arg0) == value;
		}

		public override bool isEmpty()
		{
			return false;
		}

		public override int size()
		{
			return 1;
		}

		public override net.sf.saxon.z.IntIterator iterator()
		{
			return new net.sf.saxon.z.IntIterator(new[] { value });
		}
	}
}
