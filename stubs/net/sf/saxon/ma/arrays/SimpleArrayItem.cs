// Stand-in for the base engine's SimpleArrayItem: the members that the files call or override.
namespace net.sf.saxon.ma.arrays
{
	public class SimpleArrayItem : net.sf.saxon.ma.arrays.ArrayItem
	{
		public SimpleArrayItem()
		{
		}

		public SimpleArrayItem(global::java.util.ArrayList arrayList0)
		{
			this.members = arrayList0;
		}

		private global::java.util.ArrayList members;

		public const int EMPTY_ARRAY = 1;

		public static object eqi;

		public static object gen;

		public static net.sf.saxon.ma.arrays.SimpleArrayItem makeSimpleArrayItem(net.sf.saxon.tree.iter.ListIterator listIterator0)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleArrayItem.makeSimpleArrayItem is not available in the engine stand-in");
		}
	}
}
