// Stand-in for the base engine's Version: the members that the files call or override. The
// platform is com.weldelia.config.DotNetPlatformPE where the build holds it, looked up by name as the
// engine does, else the plain DotNetPlatform.
namespace net.sf.saxon
{
	public class Version : java.lang.Object
	{
		public static net.sf.saxon.Platform platform = makePlatform();

		private static net.sf.saxon.Platform makePlatform()
		{
			global::System.Type type = typeof(Version).Assembly.GetType("com.weldelia.config.DotNetPlatformPE");
			return type == null ? new net.sf.saxon.dotnet.DotNetPlatform() : (net.sf.saxon.Platform)global::System.Activator.CreateInstance(type);
		}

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
