// Stand-in for the base engine's CopyOptions: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class CopyOptions : java.lang.Object
	{
		public const int ALL_NAMESPACES = 1 << 0;

		public const int TYPE_ANNOTATIONS = 1 << 1;

		public static bool includes(int arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("CopyOptions.includes is not available in the engine stand-in");
		}
	}
}
