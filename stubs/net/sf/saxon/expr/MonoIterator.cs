// Stand-in for the base engine's MonoIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class MonoIterator : java.lang.Object
	{
		public MonoIterator()
		{
		}

		public MonoIterator(object arg0)
		{
			this.thing = arg0;
		}

		private object thing;
	}
}
