// Stand-in for the base engine's Collection: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Collection : java.lang.Object
	{
		public const int EMPTY_COLLECTION = 1;
	}
}
