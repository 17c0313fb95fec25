// Stand-in for the base engine's ContextMappingIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ContextMappingIterator : java.lang.Object
	{
		public ContextMappingIterator()
		{
		}

		public ContextMappingIterator(object arg0, net.sf.saxon.expr.XPathContextMinor xPathContextMinor1)
		{
		}
	}
}
