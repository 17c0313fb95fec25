// Stand-in for the base engine's ReceiverOption: the members that the files call or override.
namespace net.sf.saxon.tree.util
{
	public class ReceiverOption : java.lang.Object
	{
		public const int NONE = 1;
	}
}
