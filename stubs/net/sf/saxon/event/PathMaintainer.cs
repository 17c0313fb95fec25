// Stand-in for the base engine's class net.sf.saxon.event.PathMaintainer.
namespace net.sf.saxon.@event
{
    public class PathMaintainer : ProxyReceiver
    {
    	public PathMaintainer()
    	{
    	}

    	public PathMaintainer(net.sf.saxon.@event.StartTagBuffer startTagBufferEE0) : base(startTagBufferEE0)
    	{
    	}

    	public virtual net.sf.saxon.om.AbsolutePath getAbsolutePath()
    	{
    		throw new net.sf.saxon.trans.XPathException("PathMaintainer.getAbsolutePath is not available in the engine stand-in");
    	}
    }
}
