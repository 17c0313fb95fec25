// Stand-in for the Java class library's java.io.InputStream: a byte source; wrap() reads a .NET stream.
namespace java.io
{
	public abstract class InputStream : java.lang.Object, Closeable
	{
		public abstract int read();

		public virtual int read(byte[] b)
		{
			return read(b, 0, b.Length);
		}

		public virtual int read(byte[] b, int off, int len)
		{
			int i = 0;
			for (; i < len; i++)
			{
				int c = read();
				if (c < 0)
				{
					break;
				}
				// A bad range throws only after a byte is read; Java checks first.
				b[off + i] = (byte)c;
			}
			return i == 0 && len > 0 ? -1 : i;
		}

		public virtual long skip(long n)
		{
			long i = 0;
			while (i < n && read() >= 0)
			{
				i++;
			}
			return i;
		}

		public virtual int available()
		{
			return 0;
		}

		public virtual void close()
		{
		}

		public static InputStream wrap(global::System.IO.Stream stream)
		{
			return new StreamInput(stream);
		}

		private sealed class StreamInput : InputStream
		{
			private readonly global::System.IO.Stream stream;

			internal StreamInput(global::System.IO.Stream stream)
			{
				this.stream = stream;
			}

			public override int read()
			{
				return stream.ReadByte();
			}

			public override int read(byte[] b, int off, int len)
			{
				int n = stream.Read(b, off, len);
				return n == 0 && len > 0 ? -1 : n;
			}

			public override void close()
			{
				stream.Dispose();
			}
		}
	}
}
