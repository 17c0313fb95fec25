// Stand-in for the Java class library's java.util.StringTokenizer.
namespace java.util
{
	public class StringTokenizer : java.lang.Object, Enumeration
	{
		private readonly string str;
		private string delimiters;
		private readonly bool returnDelims;
		private int position;

		public StringTokenizer(string str, string delimiters, bool returnDelims)
		{
			this.str = str;
			this.delimiters = delimiters;
			this.returnDelims = returnDelims;
		}

		public StringTokenizer(string str, string delimiters) : this(str, delimiters, false)
		{
		}

		public StringTokenizer(string str) : this(str, " \t\n\r\f", false)
		{
		}

		private int skipDelimiters(int pos)
		{
			while (!returnDelims && pos < str.Length && delimiters.IndexOf(str[pos]) >= 0)
			{
				pos++;
			}
			return pos;
		}

		private int scanToken(int pos)
		{
			int start = pos;
			while (pos < str.Length && delimiters.IndexOf(str[pos]) < 0)
			{
				pos++;
			}
			if (returnDelims && start == pos && pos < str.Length)
			{
				pos++;
			}
			return pos;
		}

		public virtual bool hasMoreTokens()
		{
			return skipDelimiters(position) < str.Length;
		}

		public virtual string nextToken()
		{
			position = skipDelimiters(position);
			if (position >= str.Length)
			{
				throw new NoSuchElementException();
			}
			int start = position;
			position = scanToken(position);
			return str.Substring(start, position - start);
		}

		public virtual string nextToken(string delimiters)
		{
			this.delimiters = delimiters;
			return nextToken();
		}

		public virtual int countTokens()
		{
			int count = 0;
			int pos = position;
			while (true)
			{
				pos = skipDelimiters(pos);
				if (pos >= str.Length)
				{
					return count;
				}
				pos = scanToken(pos);
				count++;
			}
		}

		public virtual bool hasMoreElements()
		{
			return hasMoreTokens();
		}

		public virtual object nextElement()
		{
			return nextToken();
		}
	}
}
