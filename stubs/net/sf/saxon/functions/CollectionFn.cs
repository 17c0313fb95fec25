// Stand-in for the base engine's CollectionFn (fn:collection): the empty collection and the URI that names it.
namespace net.sf.saxon.functions
{
	public class CollectionFn : java.lang.Object
	{
		public const string EMPTY_COLLECTION_URI = "urn:x-engine-stand-in:empty-collection";

		public static readonly net.sf.saxon.lib.ResourceCollection EMPTY_COLLECTION = new EmptyCollection();

		private sealed class EmptyCollection : java.lang.Object, net.sf.saxon.lib.ResourceCollection
		{
		}
	}
}
