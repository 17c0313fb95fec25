// Stand-in for the base engine's StandardURIResolver: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StandardURIResolver : java.lang.Object, javax.xml.transform.URIResolver
	{
		private net.sf.saxon.Configuration config;

		protected internal bool recognizeQueryParameters;

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual void setConfiguration(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public StandardURIResolver()
		{
		}

		public StandardURIResolver(net.sf.saxon.Configuration configuration0)
		{
			config = configuration0;
		}

		protected internal virtual global::javax.xml.transform.Source getPTreeSource(string href, string @base)
		{
			throw new net.sf.saxon.trans.XPathException("StandardURIResolver.getPTreeSource is not available in the engine stand-in");
		}

		public virtual global::javax.xml.transform.Source resolve(string href, string @base)
		{
			java.net.URI absolute = @base == null || @base.Length == 0 ? new java.net.URI(href) : new java.net.URI(@base).resolve(href);
			return new javax.xml.transform.stream.StreamSource(absolute.toString());
		}
	}
}
