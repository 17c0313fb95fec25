// Stand-in for the base engine's CompressedWhitespace: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class CompressedWhitespace : java.lang.Object
	{
		public CompressedWhitespace()
		{
		}

		public CompressedWhitespace(long arg0)
		{
			this.value = arg0;
		}

		private long value;
	}
}
