// Stand-in for the base engine's Version: the members that the files call or override.
namespace net.sf.saxon
{
	public class Version : java.lang.Object
	{
		public static net.sf.saxon.Platform platform = new net.sf.saxon.dotnet.DotNetPlatform();

		public static object softwareEdition;

		public static char getMajorReleaseDate()
		{
			throw new net.sf.saxon.trans.XPathException("Version.getMajorReleaseDate is not available in the engine stand-in");
		}

		public static string getProductName()
		{
			throw new net.sf.saxon.trans.XPathException("Version.getProductName is not available in the engine stand-in");
		}

		public static string getProductVersion()
		{
			throw new net.sf.saxon.trans.XPathException("Version.getProductVersion is not available in the engine stand-in");
		}

		public static char getReleaseDate()
		{
			throw new net.sf.saxon.trans.XPathException("Version.getReleaseDate is not available in the engine stand-in");
		}
	}
}
