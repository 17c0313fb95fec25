// Stand-in for the Java class library's java.security.CodeSource.
namespace java.security
{
	public class CodeSource : java.lang.Object
	{
		private readonly java.net.URL location;

		public CodeSource(java.net.URL location)
		{
			this.location = location;
		}

		public virtual java.net.URL getLocation()
		{
			return location;
		}
	}
}
