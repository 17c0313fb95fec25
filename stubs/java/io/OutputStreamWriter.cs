// Stand-in for the Java class library's java.io.OutputStreamWriter: encodes characters to a byte
// stream through a .NET encoding.
namespace java.io
{
	public class OutputStreamWriter : Writer
	{
		private readonly OutputStream output;
		private readonly global::System.Text.Encoder encoder;
		private readonly string encodingName;

		public OutputStreamWriter(OutputStream output) : this(output, global::System.Text.Encoding.UTF8)
		{
		}

		public OutputStreamWriter(OutputStream output, string charsetName) : this(output, java.nio.charset.Charset.forName(charsetName).encoding())
		{
		}

		public OutputStreamWriter(OutputStream output, java.nio.charset.Charset charset) : this(output, charset.encoding())
		{
		}

		private OutputStreamWriter(OutputStream output, global::System.Text.Encoding encoding)
		{
			this.output = output;
			encoder = encoding.GetEncoder();
			encodingName = encoding.WebName;
		}

		public virtual string getEncoding()
		{
			// Returns the .NET web name, such as utf-8; Java gives historical names, such as UTF8.
			return encodingName;
		}

		public override void write(char[] cbuf, int off, int len)
		{
			byte[] bytes = new byte[encoder.GetByteCount(cbuf, off, len, false)];
			int n = encoder.GetBytes(cbuf, off, len, bytes, 0, false);
			output.write(bytes, 0, n);
		}

		public override void flush()
		{
			byte[] bytes = new byte[16];
			int n = encoder.GetBytes(new char[0], 0, 0, bytes, 0, true);
			output.write(bytes, 0, n);
			output.flush();
		}

		public override void close()
		{
			flush();
			output.close();
		}
	}
}
