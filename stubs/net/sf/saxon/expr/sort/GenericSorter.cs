// Stand-in for the base engine's GenericSorter: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GenericSorter : java.lang.Object
	{
		// Sorts the items from index arg0 up to arg1 (exclusive), by insertion, through the object's
		// compare and swap.
		public static void quickSort(int arg0, int arg1, object arg2)
		{
			Sortable sortable = (Sortable)arg2;
			for (int i = arg0 + 1; i < arg1; i++)
			{
				for (int j = i; j > arg0 && sortable.compare(j - 1, j) > 0; j--)
				{
					sortable.swap(j - 1, j);
				}
			}
		}
	}
}
