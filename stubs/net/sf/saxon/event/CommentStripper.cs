// Stand-in for the base engine's CommentStripper: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class CommentStripper : net.sf.saxon.@event.ProxyReceiver
	{
		public CommentStripper()
		{
		}

		public CommentStripper(object arg0) : base(arg0)
		{
		}

	}
}
