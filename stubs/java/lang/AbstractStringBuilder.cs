// Stand-in for the Java class library's StringBuilder/StringBuffer common part, over .NET's StringBuilder.
namespace java.lang
{
	[global::System.Serializable]
	public abstract class AbstractStringBuilder : Object, CharSequence.__Interface, Appendable
	{
		internal readonly global::System.Text.StringBuilder sb;

		protected AbstractStringBuilder(int capacity)
		{
			sb = new global::System.Text.StringBuilder(capacity);
		}

		protected AbstractStringBuilder(string s)
		{
			sb = new global::System.Text.StringBuilder(s);
		}

		internal void add(object obj)
		{
			sb.Append(obj == null ? "null" : obj is bool b ? (b ? "true" : "false") : obj.ToString());
		}

		public virtual int length()
		{
			return sb.Length;
		}

		public virtual char charAt(int index)
		{
			return sb[index];
		}

		public virtual CharSequence subSequence(int start, int end)
		{
			return sb.ToString(start, end - start);
		}

		public virtual string substring(int start)
		{
			return sb.ToString(start, sb.Length - start);
		}

		public virtual string substring(int start, int end)
		{
			return sb.ToString(start, end - start);
		}

		public virtual void setLength(int length)
		{
			// A negative length throws ArgumentOutOfRangeException; Java throws
			// StringIndexOutOfBoundsException.
			if (length < sb.Length)
			{
				sb.Length = length;
			}
			else
			{
				sb.Append('\0', length - sb.Length);
			}
		}

		public virtual void setCharAt(int index, char c)
		{
			sb[index] = c;
		}

		public virtual int indexOf(string s)
		{
			return sb.ToString().IndexOf(s, global::System.StringComparison.Ordinal);
		}

		public virtual int indexOf(string s, int from)
		{
			return String.instancehelper_indexOf(sb.ToString(), s, from);
		}

		public virtual int lastIndexOf(string s)
		{
			return sb.ToString().LastIndexOf(s, global::System.StringComparison.Ordinal);
		}

		public virtual int capacity()
		{
			return sb.Capacity;
		}

		public virtual void ensureCapacity(int capacity)
		{
			sb.EnsureCapacity(capacity);
		}

		public virtual void getChars(int srcBegin, int srcEnd, char[] dst, int dstBegin)
		{
			sb.CopyTo(srcBegin, dst, dstBegin, srcEnd - srcBegin);
		}

		Appendable Appendable.append(CharSequence cs)
		{
			// A null cs throws here; Java appends "null".
			sb.Append(cs.toString() ?? "null");
			return this;
		}

		Appendable Appendable.append(char c)
		{
			sb.Append(c);
			return this;
		}

		public override string toString()
		{
			return sb.ToString();
		}
	}
}
