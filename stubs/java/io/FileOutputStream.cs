// Stand-in for the Java class library's java.io.FileOutputStream: writes a file through a .NET FileStream.
namespace java.io
{
	/// <summary>
	/// Each call builds a new channel; Java returns the same channel every time.
	/// </summary>
	public class FileOutputStream : FilterOutputStream
	{
		public FileOutputStream(File file) : this(file.getPath())
		{
		}

		public FileOutputStream(File file, bool append) : this(open(file.getPath(), append))
		{
		}

		public FileOutputStream(string name, bool append) : this(open(name, append))
		{
		}

		public FileOutputStream(string name) : this(open(name))
		{
		}

		private readonly global::System.IO.FileStream stream;

		private FileOutputStream(global::System.IO.FileStream stream) : base(OutputStream.wrap(stream))
		{
			this.stream = stream;
		}

		public virtual java.nio.channels.FileChannel getChannel()
		{
			return new java.nio.channels.FileChannel(stream);
		}

		private static global::System.IO.FileStream open(string name)
		{
			return open(name, false);
		}

		private static global::System.IO.FileStream open(string name, bool append)
		{
			try
			{
				return new global::System.IO.FileStream(name, append ? global::System.IO.FileMode.Append : global::System.IO.FileMode.Create, global::System.IO.FileAccess.Write);
			}
			catch (global::System.IO.IOException e)
			{
				throw new FileNotFoundException(name + " (" + e.Message + ")");
			}
			catch (global::System.UnauthorizedAccessException e)
			{
				throw new FileNotFoundException(name + " (" + e.Message + ")");
			}
		}
	}
}
