// Stand-in for the Java class library's java.io.LineNumberReader: counts the lines read by readLine.
namespace java.io
{
	public class LineNumberReader : BufferedReader
	{
		private int lineNumber;

		public LineNumberReader(Reader input) : base(input)
		{
		}

		public override string readLine()
		{
			string line = base.readLine();
			if (line != null)
			{
				lineNumber++;
			}
			return line;
		}

		public virtual int getLineNumber()
		{
			return lineNumber;
		}
	}
}
