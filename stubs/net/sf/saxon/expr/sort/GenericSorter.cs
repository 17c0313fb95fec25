// Stand-in for the base engine's GenericSorter: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class GenericSorter : java.lang.Object
	{
		public static void quickSort(int arg0, int arg1, object arg2)
		{
		}
	}
}
