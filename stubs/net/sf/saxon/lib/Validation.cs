// Stand-in for the base engine's Validation: the members that the files call or override, with
// the numbers the layer writes for them (1 strict, 2 lax, 3 preserve, 4 strip or skip, 8 by type).
namespace net.sf.saxon.lib
{
	public class Validation : java.lang.Object
	{
		public const int BY_TYPE = 8;

		public const int LAX = 2;

		public const int PRESERVE = 3;

		public const int SKIP = 4;

		public const int STRICT = 1;

		public const int STRIP = 4;

		public static object toString(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Validation.toString is not available in the engine stand-in");
		}
	}
}
