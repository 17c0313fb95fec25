// Stand-in for the base engine's Validation: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class Validation : java.lang.Object
	{
		public const int BY_TYPE = 1;

		public const int LAX = 2;

		public const int PRESERVE = 3;

		public const int SKIP = 4;

		public const int STRICT = 5;

		public const int STRIP = 6;

		public static object toString(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Validation.toString is not available in the engine stand-in");
		}
	}
}
