// Stand-in for the Java class library's java.io.FileInputStream: reads a file through a .NET FileStream.
namespace java.io
{
	public class FileInputStream : FilterInputStream
	{
		public FileInputStream(File file) : this(file.getPath())
		{
		}

		public FileInputStream(string name) : this(open(name))
		{
		}

		private readonly global::System.IO.FileStream stream;

		private FileInputStream(global::System.IO.FileStream stream) : base(InputStream.wrap(stream))
		{
			this.stream = stream;
		}

		public virtual java.nio.channels.FileChannel getChannel()
		{
			return new java.nio.channels.FileChannel(stream);
		}

		private static global::System.IO.FileStream open(string name)
		{
			try
			{
				return new global::System.IO.FileStream(name, global::System.IO.FileMode.Open, global::System.IO.FileAccess.Read);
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
