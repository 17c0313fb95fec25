// Stand-in for the Java class library's java.util.jar.JarFile: a zip file read through the ZipFile stand-in.
namespace java.util.jar
{
	public class JarFile : java.util.zip.ZipFile
	{
		public JarFile(string name) : base(name)
		{
		}

		public JarFile(java.io.File file) : base(file)
		{
		}
	}
}
