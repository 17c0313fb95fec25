// Stand-in for the Java class library's java.io.PrintStream, writing to a .NET text writer.
namespace java.io
{
	public class PrintStream : java.lang.Object
	{
		private readonly global::System.IO.TextWriter writer;

		public PrintStream(global::System.IO.TextWriter writer)
		{
			this.writer = writer;
		}

		public virtual void print(string s)
		{
			writer.Write(s);
		}

		public virtual void println(string s)
		{
			writer.WriteLine(s);
		}

		public virtual void flush()
		{
			writer.Flush();
		}
	}
}
