// Stand-in for the base engine's MemoSequence: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class MemoSequence : java.lang.Object
	{
		public class ProgressiveIterator : java.lang.Object
		{
		}
	}
}
