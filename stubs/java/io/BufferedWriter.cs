// Stand-in for the Java class library's java.io.BufferedWriter: passes characters on to the writer
// it wraps.
namespace java.io
{
	public class BufferedWriter : Writer
	{
		private readonly Writer @out;

		public BufferedWriter(Writer @out)
		{
			this.@out = @out;
		}

		public virtual void newLine()
		{
			write(global::System.Environment.NewLine);
		}

		public override void write(char[] cbuf, int off, int len)
		{
			@out.write(cbuf, off, len);
		}

		public override void flush()
		{
			@out.flush();
		}

		public override void close()
		{
			@out.close();
		}
	}
}
