// Stand-in for the Java class library's java.io.Reader: a character source; subclasses read char
// ranges, the rest is built on that.
namespace java.io
{
	public abstract class Reader : java.lang.Object, Closeable
	{
		public abstract int read(char[] cbuf, int off, int len);

		public virtual int read()
		{
			char[] one = new char[1];
			return read(one, 0, 1) <= 0 ? -1 : one[0];
		}

		public virtual int read(char[] cbuf)
		{
			return read(cbuf, 0, cbuf.Length);
		}

		public virtual long skip(long n)
		{
			// A negative n returns 0; Java throws IllegalArgumentException.
			long i = 0;
			while (i < n && read() >= 0)
			{
				i++;
			}
			return i;
		}

		public virtual bool ready()
		{
			return false;
		}

		public abstract void close();

		// A .NET text reader over this reader.
		public global::System.IO.TextReader toTextReader()
		{
			return new TextReaderAdapter(this);
		}

		private sealed class TextReaderAdapter : global::System.IO.TextReader
		{
			private readonly Reader reader;
			private int peeked = -2;

			internal TextReaderAdapter(Reader reader)
			{
				this.reader = reader;
			}

			public override int Peek()
			{
				if (peeked == -2)
				{
					peeked = reader.read();
				}
				return peeked;
			}

			public override int Read()
			{
				int c = Peek();
				peeked = -2;
				return c;
			}

			public override int Read(char[] buffer, int index, int count)
			{
				if (count == 0)
				{
					return 0;
				}
				if (peeked != -2)
				{
					if (peeked < 0)
					{
						return 0;
					}
					buffer[index] = (char)peeked;
					peeked = -2;
					return 1;
				}
				int n = reader.read(buffer, index, count);
				return n < 0 ? 0 : n;
			}
		}
	}
}
