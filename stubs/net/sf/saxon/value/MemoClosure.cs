// Stand-in for the base engine's MemoClosure: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class MemoClosure : net.sf.saxon.value.Value
	{
		public class ProgressiveIterator : java.lang.Object
		{
		}
	}
}
