// Stand-in for the base engine's StandardCollectionURIResolver: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StandardCollectionURIResolver : java.lang.Object
	{
		protected internal virtual net.sf.saxon.om.SequenceIterator directoryContents(global::java.io.File directory, net.sf.saxon.functions.URIQueryParameters @params, net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("StandardCollectionURIResolver.directoryContents is not available in the engine stand-in");
		}

		public class FileExpander : java.lang.Object
		{
			public FileExpander()
			{
			}

			public FileExpander(net.sf.saxon.functions.URIQueryParameters uRIQueryParameters0, net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration1)
			{
			}

			public virtual net.sf.saxon.om.SequenceIterator map(net.sf.saxon.value.ObjectValue objectValue0)
			{
				throw new net.sf.saxon.trans.XPathException("FileExpander.map is not available in the engine stand-in");
			}
		}
	}
}
