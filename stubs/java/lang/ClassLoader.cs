// Stand-in for the Java class library's java.lang.ClassLoader: loads classes of the loaded assemblies
// by Java name, and resources from the files beside the program.
namespace java.lang
{
	public abstract class ClassLoader : Object
	{
		private static readonly ClassLoader system = new SystemLoader();

		protected ClassLoader()
		{
		}

		protected ClassLoader(ClassLoader parent)
		{
		}

		public static ClassLoader getSystemClassLoader()
		{
			return system;
		}

		public virtual Class loadClass(string name)
		{
			return Class.forName(name);
		}

		protected virtual Class findClass(string name)
		{
			throw new ClassNotFoundException(name);
		}

		/// <summary>Class files hold Java bytecode, which only a Java virtual machine can load and
		/// run; .NET has none, so no class is defined from them.</summary>
		protected internal Class defineClass(string name, byte[] b, int off, int len)
		{
			throw new UnsupportedOperationException("Cannot define class " + name + ": loading class files needs a Java virtual machine");
		}

		public virtual java.net.URL getResource(string name)
		{
			string path = global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, name);
			return global::System.IO.File.Exists(path) ? new java.io.File(path).toURI().toURL() : null;
		}

		public virtual java.io.InputStream getResourceAsStream(string name)
		{
			string path = global::System.IO.Path.Combine(global::System.AppContext.BaseDirectory, name);
			return global::System.IO.File.Exists(path) ? new java.io.FileInputStream(path) : null;
		}

		public virtual java.util.Enumeration getResources(string name)
		{
			java.util.ArrayList list = new java.util.ArrayList();
			java.net.URL url = getResource(name);
			if (url != null)
			{
				list.add(url);
			}
			return java.util.Collections.enumeration(list);
		}

		public static java.util.Enumeration getSystemResources(string name)
		{
			return system.getResources(name);
		}

		public static java.net.URL getSystemResource(string name)
		{
			return system.getResource(name);
		}

		public static java.io.InputStream getSystemResourceAsStream(string name)
		{
			return system.getResourceAsStream(name);
		}

		private sealed class SystemLoader : ClassLoader
		{
		}
	}
}
