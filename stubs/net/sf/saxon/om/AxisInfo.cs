// Stand-in for the base engine's AxisInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class AxisInfo : java.lang.Object
	{
		public const int ANCESTOR = 0;

		public const int ANCESTOR_OR_SELF = 1;

		public const byte ATTRIBUTE = 2;

		public static string axisName;

		public const int CHILD = 3;

		public const int DESCENDANT = 4;

		public const int DESCENDANT_OR_SELF = 5;

		public const int FOLLOWING_SIBLING = 7;

		public static bool[] isForwards = new bool[16];

		public const byte NAMESPACE = 8;

		public const int PARENT = 9;

		public const int PRECEDING_OR_ANCESTOR = 13;

		public const int PRECEDING_SIBLING = 11;

		// The node kind each axis selects by default: attributes on the attribute axis, namespaces
		// on the namespace axis, elements elsewhere.
		public static short[] principalNodeType = makePrincipalNodeTypes();

		private static short[] makePrincipalNodeTypes()
		{
			short[] kinds = new short[16];
			for (int i = 0; i < kinds.Length; i++)
			{
				kinds[i] = (short)net.sf.saxon.type.Type.ELEMENT;
			}
			kinds[ATTRIBUTE] = (short)net.sf.saxon.type.Type.ATTRIBUTE;
			kinds[NAMESPACE] = (short)net.sf.saxon.type.Type.NAMESPACE;
			return kinds;
		}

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
