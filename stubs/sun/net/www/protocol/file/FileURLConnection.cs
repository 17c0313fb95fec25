// Stand-in for the Java class library's sun.net.www.protocol.file.FileURLConnection: a connection to a
// file URL.
namespace sun.net.www.protocol.@file
{
	public class FileURLConnection : java.net.URLConnection
	{
		protected internal FileURLConnection(java.net.URL url) : base(url)
		{
		}
	}
}
