// Stand-in for the base engine's AbstractTraceListener: a trace listener that writes to a logger.
namespace net.sf.saxon.trace
{
	public class AbstractTraceListener : net.sf.saxon.lib.TraceListener
	{
		protected internal net.sf.saxon.lib.Logger @out;

		public virtual void setOutputDestination(net.sf.saxon.lib.Logger stream)
		{
			@out = stream;
		}

		public virtual net.sf.saxon.lib.Logger getOutputDestination()
		{
			return @out;
		}
	}
}
