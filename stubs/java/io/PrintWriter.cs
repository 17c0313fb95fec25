// Stand-in for the Java class library's java.io.PrintWriter: prints text to a writer or to a print
// stream.
namespace java.io
{
	public class PrintWriter : Writer
	{
		private readonly Writer @out;

		private readonly PrintStream stream;

		public PrintWriter(Writer @out)
		{
			this.@out = @out;
		}

		/// <summary>
		/// autoFlush is ignored; Java flushes on println, printf and format when it is set.
		/// </summary>
		public PrintWriter(Writer @out, bool autoFlush) : this(@out)
		{
		}

		public PrintWriter(OutputStream output) : this(new OutputStreamWriter(output))
		{
		}

		public PrintWriter(OutputStream output, bool autoFlush) : this(new OutputStreamWriter(output))
		{
		}

		public PrintWriter(File file) : this(new OutputStreamWriter(new FileOutputStream(file)))
		{
		}

		public PrintWriter(string fileName) : this(new OutputStreamWriter(new FileOutputStream(fileName)))
		{
		}

		public PrintWriter(PrintStream stream)
		{
			this.stream = stream;
		}

		public override void write(char[] cbuf, int off, int len)
		{
			if (@out != null)
			{
				@out.write(cbuf, off, len);
			}
			else
			{
				stream.print(new string(cbuf, off, len));
			}
		}

		public virtual void print(string s)
		{
			write(s ?? "null");
		}

		public virtual void print(object o)
		{
			print(o == null ? "null" : o.ToString());
		}

		public virtual void println()
		{
			write(global::System.Environment.NewLine);
		}

		public virtual void println(string s)
		{
			print(s);
			println();
		}

		public virtual void println(object o)
		{
			print(o);
			println();
		}

		public override void flush()
		{
			if (@out != null)
			{
				@out.flush();
			}
			else
			{
				stream.flush();
			}
		}

		public override void close()
		{
			flush();
			@out?.close();
		}
	}
}
