// Stand-in for the base engine's PairIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class PairIterator : java.lang.Object
	{
		public PairIterator()
		{
		}

		public PairIterator(object arg0, object arg1)
		{
			this.one = arg0;
			this.two = arg1;
		}

		private object one;

		private object two;
	}
}
