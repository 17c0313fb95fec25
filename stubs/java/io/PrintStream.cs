// Stand-in for the Java class library's java.io.PrintStream: prints text to a .NET text writer, or
// encodes it to an output stream; bytes written to it pass through.
namespace java.io
{
	/// <summary>
	/// I/O exceptions reach the caller; Java's PrintStream catches them and sets an error flag
	/// instead.
	/// </summary>
	public class PrintStream : OutputStream
	{
		private readonly global::System.IO.TextWriter writer;
		private readonly OutputStream output;
		private readonly global::System.Text.Decoder decoder = new global::System.Text.UTF8Encoding(false).GetDecoder();

		public PrintStream(global::System.IO.TextWriter writer)
		{
			this.writer = writer;
		}

		public PrintStream(OutputStream output) : this(output, false, "UTF-8")
		{
		}

		public PrintStream(OutputStream output, bool autoFlush) : this(output, autoFlush, "UTF-8")
		{
		}

		public PrintStream(OutputStream output, bool autoFlush, string encoding)
		{
			this.output = output;
			writer = new global::System.IO.StreamWriter(output.asStream(), java.nio.charset.Charset.forName(encoding).encoding()) { AutoFlush = autoFlush };
		}

		public PrintStream(string fileName) : this(new FileOutputStream(fileName))
		{
		}

		public PrintStream(File file) : this(new FileOutputStream(file))
		{
		}

		public override void write(int b)
		{
			write(new byte[] { (byte)b }, 0, 1);
		}

		public override void write(byte[] b, int off, int len)
		{
			if (output != null)
			{
				writer.Flush();
				output.write(b, off, len);
				return;
			}
			char[] chars = new char[decoder.GetCharCount(b, off, len)];
			int n = decoder.GetChars(b, off, len, chars, 0);
			writer.Write(chars, 0, n);
		}

		public virtual void print(string s)
		{
			writer.Write(s ?? "null");
		}

		public virtual void print(object obj)
		{
			writer.Write(obj == null ? "null" : obj.ToString());
		}

		public virtual void print(char c)
		{
			writer.Write(c);
		}

		public virtual void print(int i)
		{
			writer.Write(java.lang.Integer.toString(i));
		}

		public virtual void print(long l)
		{
			writer.Write(java.lang.Long.toString(l));
		}

		public virtual void print(bool b)
		{
			writer.Write(b ? "true" : "false");
		}

		public virtual void print(double d)
		{
			writer.Write(java.lang.Double.toString(d));
		}

		public virtual void println()
		{
			// Always writes \n; Java writes the platform line separator.
			writer.Write('\n');
		}

		public virtual void println(string s)
		{
			print(s);
			println();
		}

		public virtual void println(object obj)
		{
			print(obj);
			println();
		}

		public virtual void println(char c)
		{
			print(c);
			println();
		}

		public virtual void println(int i)
		{
			print(i);
			println();
		}

		public virtual void println(long l)
		{
			print(l);
			println();
		}

		public virtual void println(bool b)
		{
			print(b);
			println();
		}

		public virtual void println(double d)
		{
			print(d);
			println();
		}

		public virtual PrintStream printf(string format, params object[] args)
		{
			print(java.util.Formatter.format(format, args));
			return this;
		}

		public virtual PrintStream format(string format, params object[] args)
		{
			return printf(format, args);
		}

		public virtual PrintStream append(java.lang.CharSequence cs)
		{
			print(cs.toString());
			return this;
		}

		public override void flush()
		{
			writer.Flush();
			output?.flush();
		}

		public override void close()
		{
			flush();
			output?.close();
		}
	}
}
