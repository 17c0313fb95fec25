// Stand-in for the base engine's FastStringBuffer: a growable string buffer over .NET's StringBuilder.
namespace net.sf.saxon.tree.util
{
	public class FastStringBuffer : java.lang.Object, global::java.lang.CharSequence.__Interface
	{
		private readonly global::System.Text.StringBuilder buffer;

		public FastStringBuffer()
		{
			buffer = new global::System.Text.StringBuilder();
		}

		public FastStringBuffer(int arg0)
		{
			buffer = new global::System.Text.StringBuilder(arg0);
		}

		public virtual FastStringBuffer append(object arg0)
		{
			buffer.Append(arg0 == null ? "null" : arg0.ToString());
			return this;
		}

		public virtual FastStringBuffer append(char[] chars0, int arg1, int arg2)
		{
			buffer.Append(chars0, arg1, arg2);
			return this;
		}

		public virtual void appendWideChar(int arg0)
		{
			buffer.Append(char.ConvertFromUtf32(arg0));
		}

		public virtual char charAt(int arg0)
		{
			return buffer[arg0];
		}

		public virtual global::java.lang.CharSequence condense()
		{
			return global::java.lang.CharSequence.Cast(buffer.ToString());
		}

		public virtual bool isEmpty()
		{
			return buffer.Length == 0;
		}

		public virtual int length()
		{
			return buffer.Length;
		}

		public virtual void setLength(int arg0)
		{
			buffer.Length = arg0;
		}

		public virtual global::java.lang.CharSequence subSequence(int start, int end)
		{
			return global::java.lang.CharSequence.Cast(buffer.ToString(start, end - start));
		}

		public override string toString()
		{
			return buffer.ToString();
		}
	}
}
