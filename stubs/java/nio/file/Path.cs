// Stand-in for the Java class library's java.nio.file.Path: a file-system path name.
namespace java.nio.file
{
	public class Path : java.lang.Object
	{
		private readonly string path;

		public Path(string path)
		{
			this.path = path;
		}

		public virtual java.net.URI toUri()
		{
			return new java.io.File(path).toURI();
		}

		public virtual java.io.File toFile()
		{
			return new java.io.File(path);
		}

		public virtual Path toAbsolutePath()
		{
			return new Path(global::System.IO.Path.GetFullPath(path));
		}

		public virtual Path getFileName()
		{
			// Trailing separator gives an empty name, unlike Java.
			return new Path(global::System.IO.Path.GetFileName(path));
		}

		public virtual Path resolve(string other)
		{
			return new Path(global::System.IO.Path.Combine(path, other));
		}

		public override bool equals(object obj)
		{
			return obj is Path p && p.path == path;
		}

		public override int hashCode()
		{
			return path.GetHashCode();
		}

		public override string toString()
		{
			return path;
		}
	}
}
