// Stand-in for the base engine's ConditionalSorter: the members that the files call or override.
namespace net.sf.saxon.sort
{
	public class ConditionalSorter : net.sf.saxon.expr.Expression
	{
		public ConditionalSorter()
		{
		}

		public ConditionalSorter(object arg0, net.sf.saxon.sort.DocumentSorter documentSorter1)
		{
		}
	}
}
