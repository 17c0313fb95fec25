// Stand-in for the base engine's SaxonOutputKeys: reads serialization properties.
namespace net.sf.saxon.lib
{
	public class SaxonOutputKeys : java.lang.Object
	{
		public static bool isHtmlVersion5(java.util.Properties properties)
		{
			string version = properties.getProperty("html-version");
			if (version == null)
			{
				version = properties.getProperty("version");
			}
			return version == null || version.StartsWith("5");
		}

		public static bool isXhtmlHtmlVersion5(java.util.Properties properties)
		{
			string version = properties.getProperty("html-version");
			return version != null && version.StartsWith("5");
		}
	}
}
