// Stand-in for the Java class library's java.io.Writer: a character sink; subclasses write char
// ranges, the rest is built on that.
namespace java.io
{
	public abstract class Writer : java.lang.Object, Closeable, Flushable, java.lang.Appendable
	{
		public abstract void write(char[] cbuf, int off, int len);

		public virtual void write(int c)
		{
			write(new char[] { (char)c }, 0, 1);
		}

		public virtual void write(char[] cbuf)
		{
			write(cbuf, 0, cbuf.Length);
		}

		public virtual void write(string str)
		{
			write(str.ToCharArray(), 0, str.Length);
		}

		public virtual void write(string str, int off, int len)
		{
			write(str.ToCharArray(off, len), 0, len);
		}

		public virtual Writer append(java.lang.CharSequence cs)
		{
			// A null cs throws here; Java appends "null".
			write(cs.toString() ?? "null");
			return this;
		}

		public virtual Writer append(char c)
		{
			write(c);
			return this;
		}

		java.lang.Appendable java.lang.Appendable.append(java.lang.CharSequence cs)
		{
			return append(cs);
		}

		java.lang.Appendable java.lang.Appendable.append(char c)
		{
			return append(c);
		}

		public abstract void flush();

		public abstract void close();
	}
}
