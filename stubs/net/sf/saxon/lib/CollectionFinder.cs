// Stand-in for the base engine's CollectionFinder: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface CollectionFinder
	{
		net.sf.saxon.lib.ResourceCollection findCollection(net.sf.saxon.expr.XPathContext context, string collectionURI);
	}
}
