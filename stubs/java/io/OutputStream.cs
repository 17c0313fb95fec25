// Stand-in for the Java class library's java.io.OutputStream: a byte sink; wrap() writes to a .NET stream.
namespace java.io
{
	public abstract class OutputStream : java.lang.Object, Closeable, Flushable
	{
		public abstract void write(int b);

		public virtual void write(byte[] b)
		{
			write(b, 0, b.Length);
		}

		public virtual void write(byte[] b, int off, int len)
		{
			// A bad range fails only after earlier bytes are written; Java checks the range first.
			for (int i = 0; i < len; i++)
			{
				write(b[off + i]);
			}
		}

		public virtual void flush()
		{
		}

		public virtual void close()
		{
		}

		// A .NET stream that writes to this output stream.
		public global::System.IO.Stream asStream()
		{
			return new StreamAdapter(this);
		}

		private sealed class StreamAdapter : global::System.IO.Stream
		{
			private readonly OutputStream output;

			internal StreamAdapter(OutputStream output)
			{
				this.output = output;
			}

			public override void Write(byte[] buffer, int offset, int count) => output.write(buffer, offset, count);
			public override void Flush() => output.flush();
			public override bool CanRead => false;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => throw new global::System.NotSupportedException();
			public override long Position { get => throw new global::System.NotSupportedException(); set => throw new global::System.NotSupportedException(); }
			public override int Read(byte[] buffer, int offset, int count) => throw new global::System.NotSupportedException();
			public override long Seek(long offset, global::System.IO.SeekOrigin origin) => throw new global::System.NotSupportedException();
			public override void SetLength(long value) => throw new global::System.NotSupportedException();
		}

		public static OutputStream wrap(global::System.IO.Stream stream)
		{
			return new StreamOutput(stream);
		}

		private sealed class StreamOutput : OutputStream
		{
			private readonly global::System.IO.Stream stream;

			internal StreamOutput(global::System.IO.Stream stream)
			{
				this.stream = stream;
			}

			public override void write(int b)
			{
				stream.WriteByte((byte)b);
			}

			public override void write(byte[] b, int off, int len)
			{
				stream.Write(b, off, len);
			}

			public override void flush()
			{
				stream.Flush();
			}

			public override void close()
			{
				stream.Dispose();
			}
		}
	}
}
