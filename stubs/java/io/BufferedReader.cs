// Stand-in for the Java class library's java.io.BufferedReader: adds readLine to a reader.
namespace java.io
{
	public class BufferedReader : Reader
	{
		private readonly Reader input;
		private int pushedBack = -2;

		public BufferedReader(Reader input)
		{
			this.input = input;
		}

		/// <summary>
		/// The size is ignored, even zero or less, where Java throws IllegalArgumentException.
		/// </summary>
		public BufferedReader(Reader input, int size) : this(input)
		{
		}

		public override int read(char[] cbuf, int off, int len)
		{
			if (pushedBack != -2 && len > 0)
			{
				if (pushedBack < 0)
				{
					pushedBack = -2;
					return -1;
				}
				cbuf[off] = (char)pushedBack;
				pushedBack = -2;
				return 1;
			}
			return input.read(cbuf, off, len);
		}

		public virtual string readLine()
		{
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
			int c = read();
			if (c < 0)
			{
				return null;
			}
			while (c >= 0 && c != '\n' && c != '\r')
			{
				sb.Append((char)c);
				c = read();
			}
			if (c == '\r')
			{
				int d = read();
				if (d != '\n')
				{
					pushedBack = d;
				}
			}
			return sb.ToString();
		}

		public override bool ready()
		{
			return pushedBack != -2 || input.ready();
		}

		public override void close()
		{
			input.close();
		}
	}
}
