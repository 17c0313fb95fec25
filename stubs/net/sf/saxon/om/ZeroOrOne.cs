// Stand-in for the base engine's ZeroOrOne: a sequence of zero or one item.
namespace net.sf.saxon.om
{
	public class ZeroOrOne : java.lang.Object, net.sf.saxon.om.GroundedValue
	{
		private static readonly ZeroOrOne EMPTY = new ZeroOrOne();

		protected internal readonly net.sf.saxon.om.Item item;

		public ZeroOrOne()
		{
		}

		public ZeroOrOne(object item)
		{
			this.item = (net.sf.saxon.om.Item)item;
		}

		public static net.sf.saxon.om.ZeroOrOne empty()
		{
			return EMPTY;
		}

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.om.Item head()
		{
			return item;
		}

		public virtual int getLength()
		{
			return item == null ? 0 : 1;
		}

		public virtual net.sf.saxon.om.Item itemAt(int n)
		{
			return n == 0 ? item : null;
		}

		public virtual net.sf.saxon.tree.iter.UnfailingIterator iterate()
		{
			return new net.sf.saxon.tree.iter.SingletonIterator(item);
		}

		net.sf.saxon.om.SequenceIterator net.sf.saxon.om.Sequence.iterate()
		{
			return iterate();
		}

		public virtual global::java.util.Iterator iterator()
		{
			global::java.util.List list = new global::java.util.ArrayList();
			if (item != null)
			{
				list.add(item);
			}
			return list.iterator();
		}

		public virtual net.sf.saxon.om.GroundedValue materialize()
		{
			return this;
		}

		public virtual string getStringValue()
		{
			return item == null ? "" : item.getStringValue();
		}

		public virtual bool effectiveBooleanValue()
		{
			return item != null && ((net.sf.saxon.om.GroundedValue)item).effectiveBooleanValue();
		}
	}
}
