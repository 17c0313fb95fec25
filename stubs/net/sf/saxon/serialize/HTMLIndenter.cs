// Stand-in for the base engine's HTMLIndenter: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public class HTMLIndenter : net.sf.saxon.@event.ProxyReceiver
	{
		public HTMLIndenter()
		{
		}

		public HTMLIndenter(net.sf.saxon.@event.Receiver receiver0, string arg1) : base(receiver0)
		{
			this.method = arg1;
		}

		private string method;

		protected internal virtual int getIndentation()
		{
			throw new net.sf.saxon.trans.XPathException("HTMLIndenter.getIndentation is not available in the engine stand-in");
		}

		protected internal virtual int getLineLength()
		{
			throw new net.sf.saxon.trans.XPathException("HTMLIndenter.getLineLength is not available in the engine stand-in");
		}

		private global::java.util.Properties outputProperties;

		public virtual void setOutputProperties(global::java.util.Properties props)
		{
			this.outputProperties = props;
		}
	}
}
