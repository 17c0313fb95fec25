// Stand-in for the base engine's Sortable: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public interface Sortable
	{
		int compare(int a, int b);

		void swap(int a, int b);
	}
}
