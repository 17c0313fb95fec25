// Stand-in for the base engine's StandardFunction: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class StandardFunction : java.lang.Object
	{
		public const int EMPTY = 1;

		public static net.sf.saxon.functions.StandardFunction.Entry getFunction(object arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("StandardFunction.getFunction is not available in the engine stand-in");
		}

		public static void register(string arg0, global::java.lang.Class class1, int arg2, int arg3, int arg4, object arg5, int arg6, int arg7, int arg8)
		{
		}

		public static void register(string arg0, global::java.lang.Class class1, int arg2, int arg3, object arg4, int arg5, int arg6, int arg7)
		{
		}

		public class Entry : java.lang.Object
		{
			public int properties;
		}
	}
}
