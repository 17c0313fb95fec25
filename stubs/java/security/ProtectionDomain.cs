// Stand-in for the Java class library's java.security.ProtectionDomain: names where an assembly came from.
namespace java.security
{
	public class ProtectionDomain : java.lang.Object
	{
		private readonly CodeSource codeSource;

		public ProtectionDomain(global::System.Reflection.Assembly assembly)
		{
			string location = assembly.Location;
			codeSource = new CodeSource(string.IsNullOrEmpty(location) ? null : new java.io.File(location).toURI().toURL());
		}

		public virtual CodeSource getCodeSource()
		{
			return codeSource;
		}
	}
}
