// Stand-in for the base engine's ComplexContentOutputter: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class ComplexContentOutputter : java.lang.Object
	{
		public ComplexContentOutputter()
		{
		}

		public ComplexContentOutputter(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		/// <summary>
		/// Always throws here; Saxon returns a receiver.
		/// </summary>
		public static net.sf.saxon.@event.Receiver makeComplexContentReceiver(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ComplexContentOutputter.makeComplexContentReceiver is not available in the engine stand-in");
		}

		private net.sf.saxon.@event.NamespaceReducer receiver;

		public virtual void setReceiver(net.sf.saxon.@event.NamespaceReducer namespaceReducer0)
		{
			this.receiver = namespaceReducer0;
		}
	}
}
