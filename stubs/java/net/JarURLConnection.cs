// Stand-in for the Java class library's java.net.JarURLConnection; the URL stand-in never opens one,
// as .NET programs hold no jar files.
namespace java.net
{
	public abstract class JarURLConnection : URLConnection
	{
		protected JarURLConnection(URL url) : base(url)
		{
		}

		public abstract java.util.jar.JarFile getJarFile();
	}
}
