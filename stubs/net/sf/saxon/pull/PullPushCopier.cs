// Stand-in for the base engine's PullPushCopier: the members that the files call or override.
namespace net.sf.saxon.pull
{
	public class PullPushCopier : java.lang.Object
	{
		public PullPushCopier()
		{
		}

		public PullPushCopier(net.sf.saxon.pull.PullProvider pullProvider0, object arg1)
		{
		}

		public virtual void append()
		{
		}

		public virtual void copy()
		{
		}
	}
}
