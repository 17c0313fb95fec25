// Stand-in for the Java class library's java.io.StringWriter: collects characters in a buffer.
namespace java.io
{
	public class StringWriter : Writer
	{
		private readonly global::System.Text.StringBuilder buffer = new global::System.Text.StringBuilder();

		public override void write(char[] cbuf, int off, int len)
		{
			buffer.Append(cbuf, off, len);
		}

		public override void flush()
		{
		}

		public override void close()
		{
		}

		public override string toString()
		{
			return buffer.ToString();
		}
	}
}
