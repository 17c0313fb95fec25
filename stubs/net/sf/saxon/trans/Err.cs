// Stand-in for the base engine's Err: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class Err : java.lang.Object
	{
		// the numbers the layer writes as literals: 1 for an element name, 2 for an attribute name
		public const int ELEMENT = 1;

		public const int ATTRIBUTE = 2;

		public const int GENERAL = 3;

		public const int VALUE = 4;

		public const int VARIABLE = 5;

		public static global::java.lang.CharSequence depict(net.sf.saxon.om.Item mapItem0)
		{
			return global::java.lang.CharSequence.Cast(mapItem0 == null ? "()" : mapItem0.getStringValue());
		}

		public static global::java.lang.CharSequence depictSequence(object sequence0)
		{
			if (sequence0 is net.sf.saxon.om.Item item)
			{
				return depict(item);
			}
			return global::java.lang.CharSequence.Cast(sequence0 == null ? "()" : "(" + sequence0.GetType().Name + ")");
		}

		// A name or value quoted for a message.
		public static string wrap(object arg0)
		{
			return "\"" + arg0 + "\"";
		}

		public static string wrap(object arg0, int arg1)
		{
			switch (arg1)
			{
				case ELEMENT:
					return "<" + arg0 + ">";
				case ATTRIBUTE:
					return "@" + arg0;
				case VARIABLE:
					return "$" + arg0;
				default:
					return wrap(arg0);
			}
		}
	}
}
