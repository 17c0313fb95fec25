// Stand-in for the base engine's StandardLogger: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StandardLogger : Logger
	{
		public StandardLogger()
		{
		}

		public StandardLogger(global::java.io.File file0)
		{
			printStream = new global::java.io.PrintStream(new global::System.IO.StreamWriter(file0.getPath()));
		}

		public virtual void close()
		{
			if (printStream != null)
			{
				printStream.flush();
			}
		}

		public override void info(string arg0)
		{
			(printStream ?? global::java.lang.System.err).println(arg0);
		}

		private global::java.io.PrintStream printStream;

		public virtual void setPrintStream(global::java.io.PrintStream printStream0)
		{
			this.printStream = printStream0;
		}
	}
}
