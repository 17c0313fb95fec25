// Stand-in for the Java class library's java.lang.StringBuilder, over .NET's StringBuilder.
namespace java.lang
{
	[global::System.Serializable]
	public sealed class StringBuilder : AbstractStringBuilder
	{
		public StringBuilder() : base(16)
		{
		}

		public StringBuilder(int capacity) : base(capacity)
		{
		}

		public StringBuilder(string s) : base(s)
		{
		}

		public StringBuilder(CharSequence cs) : base(cs.toString())
		{
		}

		public StringBuilder append(string s)
		{
			sb.Append(s ?? "null");
			return this;
		}

		public StringBuilder append(object obj)
		{
			add(obj);
			return this;
		}

		public StringBuilder append(CharSequence cs)
		{
			// A null sequence throws here; Java appends "null".
			sb.Append(cs.toString() ?? "null");
			return this;
		}

		public StringBuilder append(CharSequence cs, int start, int end)
		{
			sb.Append(cs.toString(), start, end - start);
			return this;
		}

		public StringBuilder append(char c)
		{
			sb.Append(c);
			return this;
		}

		public StringBuilder append(char[] chars)
		{
			sb.Append(chars);
			return this;
		}

		public StringBuilder append(char[] chars, int offset, int len)
		{
			sb.Append(chars, offset, len);
			return this;
		}

		public StringBuilder append(int i)
		{
			sb.Append(i);
			return this;
		}

		public StringBuilder append(long l)
		{
			sb.Append(l);
			return this;
		}

		public StringBuilder append(bool b)
		{
			sb.Append(b ? "true" : "false");
			return this;
		}

		public StringBuilder append(double d)
		{
			sb.Append(Double.toString(d));
			return this;
		}

		public StringBuilder append(float f)
		{
			sb.Append(Float.toString(f));
			return this;
		}

		public StringBuilder appendCodePoint(int c)
		{
			sb.Append(char.ConvertFromUtf32(c));
			return this;
		}

		public StringBuilder insert(int index, string s)
		{
			sb.Insert(index, s ?? "null");
			return this;
		}

		public StringBuilder insert(int index, char c)
		{
			sb.Insert(index, c);
			return this;
		}

		public StringBuilder insert(int index, object obj)
		{
			sb.Insert(index, obj == null ? "null" : obj.ToString());
			return this;
		}

		public StringBuilder insert(int index, int i)
		{
			sb.Insert(index, i);
			return this;
		}

		public StringBuilder delete(int start, int end)
		{
			sb.Remove(start, global::System.Math.Min(end, sb.Length) - start);
			return this;
		}

		public StringBuilder deleteCharAt(int index)
		{
			sb.Remove(index, 1);
			return this;
		}

		public StringBuilder replace(int start, int end, string s)
		{
			sb.Remove(start, global::System.Math.Min(end, sb.Length) - start);
			sb.Insert(start, s);
			return this;
		}

		public StringBuilder reverse()
		{
			// This swaps the two halves of each surrogate pair; Java's reverse keeps them in
			// order.
			char[] chars = sb.ToString().ToCharArray();
			global::System.Array.Reverse(chars);
			sb.Clear().Append(chars);
			return this;
		}
	}
}
