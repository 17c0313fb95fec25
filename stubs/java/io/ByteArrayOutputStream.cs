// Stand-in for the Java class library's java.io.ByteArrayOutputStream.
namespace java.io
{
	public class ByteArrayOutputStream : OutputStream
	{
		private readonly global::System.IO.MemoryStream buffer;

		public ByteArrayOutputStream()
		{
			buffer = new global::System.IO.MemoryStream();
		}

		public ByteArrayOutputStream(int size)
		{
			buffer = new global::System.IO.MemoryStream(size);
		}

		public override void write(int b)
		{
			buffer.WriteByte((byte)b);
		}

		public override void write(byte[] b, int off, int len)
		{
			buffer.Write(b, off, len);
		}

		public virtual byte[] toByteArray()
		{
			return buffer.ToArray();
		}

		public virtual int size()
		{
			return (int)buffer.Length;
		}

		public virtual void reset()
		{
			buffer.SetLength(0);
		}

		public virtual void writeTo(OutputStream output)
		{
			byte[] bytes = toByteArray();
			output.write(bytes, 0, bytes.Length);
		}

		public virtual string toString(string charsetName)
		{
			return java.nio.charset.Charset.forName(charsetName).encoding().GetString(buffer.ToArray());
		}

		public override string toString()
		{
			return global::System.Text.Encoding.UTF8.GetString(buffer.ToArray());
		}
	}
}
