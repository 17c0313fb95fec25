// Stand-in for the base engine's AxisInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class AxisInfo : java.lang.Object
	{
		public const int ANCESTOR = 1;

		public const int ANCESTOR_OR_SELF = 2;

		public const byte ATTRIBUTE = 3;

		public static string axisName;

		public const int CHILD = 4;

		public const int DESCENDANT = 5;

		public const int DESCENDANT_OR_SELF = 6;

		public const int FOLLOWING_SIBLING = 7;

		public static bool[] isForwards = new bool[16];

		public const byte NAMESPACE = 8;

		public const int PARENT = 9;

		public const int PRECEDING_OR_ANCESTOR = 10;

		public const int PRECEDING_SIBLING = 11;

		public static object principalNodeType;

		public const int SELF = 12;

		public static byte getAxisNumber(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("AxisInfo.getAxisNumber is not available in the engine stand-in");
		}

		public static bool isAlwaysEmpty(int arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("AxisInfo.isAlwaysEmpty is not available in the engine stand-in");
		}
	}
}
