// Stand-in for the Java class library's java.io.ByteArrayInputStream.
namespace java.io
{
	public class ByteArrayInputStream : InputStream
	{
		protected byte[] buf;
		protected int pos;
		protected int count;

		public ByteArrayInputStream(byte[] buf) : this(buf, 0, buf.Length)
		{
		}

		public ByteArrayInputStream(byte[] buf, int offset, int length)
		{
			this.buf = buf;
			pos = offset;
			count = global::System.Math.Min(offset + length, buf.Length);
		}

		public override int read()
		{
			return pos < count ? buf[pos++] : -1;
		}

		public override int read(byte[] b, int off, int len)
		{
			if (pos >= count)
			{
				return len == 0 ? 0 : -1;
			}
			int n = global::System.Math.Min(len, count - pos);
			global::System.Array.Copy(buf, pos, b, off, n);
			pos += n;
			return n;
		}

		public override int available()
		{
			return count - pos;
		}
	}
}
