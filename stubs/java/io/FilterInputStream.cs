// Stand-in for the Java class library's java.io.FilterInputStream: reads bytes from another stream.
namespace java.io
{
	public class FilterInputStream : InputStream
	{
		protected internal InputStream @in;

		protected internal FilterInputStream(InputStream @in)
		{
			this.@in = @in;
		}

		public override int read()
		{
			return @in.read();
		}

		public override int read(byte[] b, int off, int len)
		{
			return @in.read(b, off, len);
		}

		public override void close()
		{
			@in.close();
		}
	}
}
