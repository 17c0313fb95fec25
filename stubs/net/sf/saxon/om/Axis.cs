// Stand-in for the base engine's Axis: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class Axis : java.lang.Object
	{
		public const byte ATTRIBUTE = 1;

		public const int CHILD = 2;

		public const int DESCENDANT = 3;

		public const int DESCENDANT_OR_SELF = 4;

		public static object principalNodeType;

		public static byte getAxisNumber(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Axis.getAxisNumber is not available in the engine stand-in");
		}
	}
}
