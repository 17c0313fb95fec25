// Stand-in for the base engine's DotNetPlatform: the members that the files call or override.
namespace net.sf.saxon.dotnet
{
	public class DotNetPlatform : net.sf.saxon.Platform
	{
		public static void __clinit()
		{
		}

		public virtual bool hasICUCollator()
		{
			return false;
		}

		public override bool hasICUNumberer()
		{
			return false;
		}

		public virtual net.sf.saxon.lib.StringCollator makeUcaCollator(string uri, net.sf.saxon.Configuration config)
		{
			throw new net.sf.saxon.trans.XPathException("DotNetPlatform.makeUcaCollator is not available in the engine stand-in");
		}
	}
}
