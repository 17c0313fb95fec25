// Stand-in for the base engine's XMLIndenter: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public class XMLIndenter : net.sf.saxon.@event.ProxyReceiver
	{
		public XMLIndenter()
		{
		}

		public XMLIndenter(net.sf.saxon.serialize.XMLEmitter xMLEmitter0) : base(xMLEmitter0)
		{
		}

		protected internal virtual int getIndentation()
		{
			throw new net.sf.saxon.trans.XPathException("XMLIndenter.getIndentation is not available in the engine stand-in");
		}

		protected internal virtual int getLineLength()
		{
			throw new net.sf.saxon.trans.XPathException("XMLIndenter.getLineLength is not available in the engine stand-in");
		}

		protected internal virtual bool isDoubleSpaced(net.sf.saxon.om.NodeName name)
		{
			throw new net.sf.saxon.trans.XPathException("XMLIndenter.isDoubleSpaced is not available in the engine stand-in");
		}

		private global::java.util.Properties outputProperties;

		public virtual void setOutputProperties(global::java.util.Properties props)
		{
			this.outputProperties = props;
		}
	}
}
