// Stand-in for the Java class library's java.io.FileWriter: writes characters to a file as UTF-8.
namespace java.io
{
	public class FileWriter : Writer
	{
		private readonly global::System.IO.StreamWriter writer;

		public FileWriter(File file) : this(file.getPath())
		{
		}

		public FileWriter(string fileName)
		{
			try
			{
				writer = new global::System.IO.StreamWriter(fileName, false);
			}
			catch (global::System.IO.IOException e)
			{
				throw new IOException(e.Message);
			}
			catch (global::System.UnauthorizedAccessException e)
			{
				throw new IOException(e.Message);
			}
		}

		public override void write(char[] cbuf, int off, int len)
		{
			// Writing after close throws ObjectDisposedException; Java throws IOException.
			writer.Write(cbuf, off, len);
		}

		public override void flush()
		{
			writer.Flush();
		}

		public override void close()
		{
			writer.Dispose();
		}
	}
}
