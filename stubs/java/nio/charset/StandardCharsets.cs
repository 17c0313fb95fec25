// Stand-in for the Java class library's java.nio.charset.StandardCharsets.
namespace java.nio.charset
{
	public static class StandardCharsets
	{
		public static readonly Charset UTF_8 = Charset.forName("UTF-8");
		public static readonly Charset US_ASCII = Charset.forName("US-ASCII");
		public static readonly Charset ISO_8859_1 = Charset.forName("ISO-8859-1");
		public static readonly Charset UTF_16 = Charset.forName("UTF-16");
		public static readonly Charset UTF_16BE = Charset.forName("UTF-16BE");
		public static readonly Charset UTF_16LE = Charset.forName("UTF-16LE");
	}
}
