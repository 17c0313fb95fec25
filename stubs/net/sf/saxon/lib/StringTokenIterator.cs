// Stand-in for the base engine's StringTokenIterator: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StringTokenIterator : java.lang.Object
	{
		public StringTokenIterator()
		{
		}

		public StringTokenIterator(string arg0)
		{
			this.tokens = (arg0 ?? "").Split(new char[] { ' ', '\t', '\n', '\r' }, global::System.StringSplitOptions.RemoveEmptyEntries);
		}

		private string[] tokens = new string[0];

		private int position;

		public virtual net.sf.saxon.value.StringValue next()
		{
			return position < tokens.Length ? new net.sf.saxon.value.StringValue(tokens[position++]) : null;
		}
	}
}
