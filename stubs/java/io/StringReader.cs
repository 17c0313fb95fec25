// Stand-in for the Java class library's java.io.StringReader.
namespace java.io
{
	public class StringReader : Reader
	{
		private readonly string str;
		private int next;

		public StringReader(string s)
		{
			str = s;
		}

		public override int read(char[] cbuf, int off, int len)
		{
			// At the end even len 0 gives -1; Java gives 0.
			if (next >= str.Length)
			{
				return -1;
			}
			int n = global::System.Math.Min(len, str.Length - next);
			str.CopyTo(next, cbuf, off, n);
			next += n;
			return n;
		}

		public override bool ready()
		{
			return true;
		}

		public override void close()
		{
		}
	}
}
