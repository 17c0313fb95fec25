// Stand-in for the Java class library's java.io.InputStreamReader: decodes a byte stream through a
// .NET encoding.
namespace java.io
{
	public class InputStreamReader : Reader
	{
		private readonly InputStream input;
		private readonly global::System.IO.StreamReader reader;

		public InputStreamReader(InputStream input) : this(input, global::System.Text.Encoding.UTF8)
		{
		}

		public InputStreamReader(InputStream input, string charsetName) : this(input, java.nio.charset.Charset.forName(charsetName).encoding())
		{
		}

		public InputStreamReader(InputStream input, java.nio.charset.Charset charset) : this(input, charset.encoding())
		{
		}

		/// <summary>
		/// Only the decoder's charset is used; its error actions are ignored, unlike Java.
		/// </summary>
		public InputStreamReader(InputStream input, java.nio.charset.CharsetDecoder decoder) : this(input, decoder.charset().encoding())
		{
		}

		private InputStreamReader(InputStream input, global::System.Text.Encoding encoding)
		{
			this.input = input;
			reader = new global::System.IO.StreamReader(new InputStreamAdapter(input), encoding, false);
		}

		public override int read(char[] cbuf, int off, int len)
		{
			if (len == 0)
			{
				return 0;
			}
			int n = reader.Read(cbuf, off, len);
			return n == 0 ? -1 : n;
		}

		public override bool ready()
		{
			// Peek may block reading the stream; Java's ready never blocks.
			return reader.Peek() >= 0;
		}

		public override void close()
		{
			input.close();
		}

		// A .NET stream reading from a Java input stream.
		internal sealed class InputStreamAdapter : global::System.IO.Stream
		{
			private readonly InputStream input;

			internal InputStreamAdapter(InputStream input)
			{
				this.input = input;
			}

			public override int Read(byte[] buffer, int offset, int count)
			{
				int n = input.read(buffer, offset, count);
				return n < 0 ? 0 : n;
			}

			public override bool CanRead => true;
			public override bool CanSeek => false;
			public override bool CanWrite => false;
			public override long Length => throw new global::System.NotSupportedException();
			public override long Position { get => throw new global::System.NotSupportedException(); set => throw new global::System.NotSupportedException(); }
			public override void Flush() { }
			public override long Seek(long offset, global::System.IO.SeekOrigin origin) => throw new global::System.NotSupportedException();
			public override void SetLength(long value) => throw new global::System.NotSupportedException();
			public override void Write(byte[] buffer, int offset, int count) => throw new global::System.NotSupportedException();
		}
	}
}
