// Stand-in for the Java class library's java.lang.StringBuffer, over .NET's StringBuilder.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class StringBuffer : AbstractStringBuilder
	{
		public StringBuffer() : base(16)
		{
		}

		public StringBuffer(int capacity) : base(capacity)
		{
		}

		public StringBuffer(string s) : base(s)
		{
		}

		public StringBuffer append(string s)
		{
			sb.Append(s ?? "null");
			return this;
		}

		public StringBuffer append(object obj)
		{
			add(obj);
			return this;
		}

		public StringBuffer append(CharSequence cs)
		{
			// A null sequence throws here; Java appends "null".
			sb.Append(cs.toString() ?? "null");
			return this;
		}

		public StringBuffer append(char c)
		{
			sb.Append(c);
			return this;
		}

		public StringBuffer append(char[] chars, int offset, int len)
		{
			sb.Append(chars, offset, len);
			return this;
		}

		public StringBuffer append(int i)
		{
			sb.Append(i);
			return this;
		}

		public StringBuffer append(long l)
		{
			sb.Append(l);
			return this;
		}

		public StringBuffer append(bool b)
		{
			sb.Append(b ? "true" : "false");
			return this;
		}

		public StringBuffer append(double d)
		{
			sb.Append(Double.toString(d));
			return this;
		}

		public StringBuffer insert(int index, string s)
		{
			sb.Insert(index, s ?? "null");
			return this;
		}

		public StringBuffer insert(int index, char c)
		{
			sb.Insert(index, c);
			return this;
		}

		public StringBuffer delete(int start, int end)
		{
			sb.Remove(start, global::System.Math.Min(end, sb.Length) - start);
			return this;
		}

		public StringBuffer deleteCharAt(int index)
		{
			sb.Remove(index, 1);
			return this;
		}
	}
}
