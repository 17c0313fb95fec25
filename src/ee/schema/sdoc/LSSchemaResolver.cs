/*
 * Resolves schema locations through a DOM Load-and-Save resource resolver and turns each returned
 * input into a stream source. Locations the resolver does not handle fall back to Saxon's standard
 * URI resolver, built from the stored configuration.
 */
using javax.xml.transform;
using net.sf.saxon;
using net.sf.saxon.lib;
using org.w3c.dom.ls;

namespace com.weldelia.ee.schema.sdoc
{
	public class LSSchemaResolver : java.lang.Object, SchemaURIResolver
	{
		private LSResourceResolver resourceResolver;

		private Configuration config;

		public LSSchemaResolver(LSResourceResolver resolver, Configuration config)
		{
			resourceResolver = resolver;
			this.config = config;
		}

		public virtual void setConfiguration(Configuration config)
		{
			this.config = config;
		}

		public virtual Source[] resolve(string targetNamespace, string baseURI, string[] locations)
		{
			// The result array is parallel to locations, and an empty locations array yields an
			// empty result.
			Source[] sources = new Source[locations.Length];
			for (int i = 0; i < locations.Length; i++)
			{
				LSInput lSInput = resourceResolver.resolveResource("http://www.w3.org/2001/XMLSchema", targetNamespace, null, locations[i], baseURI);
				if (lSInput != null)
				{
					javax.xml.transform.stream.StreamSource streamSource = new javax.xml.transform.stream.StreamSource();
					streamSource.setInputStream(lSInput.getByteStream());
					streamSource.setReader(lSInput.getCharacterStream());
					streamSource.setSystemId(lSInput.getSystemId());
					streamSource.setPublicId(lSInput.getPublicId());
					// When the input has no system ID, one is made by resolving the location
					// against the base URI, so base file:/a/b.xsd with location c.xsd gives
					// file:/a/c.xsd. A base URI that cannot be parsed is used as is.
					if (streamSource.getSystemId() == null)
					{
						try
						{
							java.net.URI uRI = new java.net.URI(baseURI);
							streamSource.setSystemId(uRI.resolve(locations[i]).toString());
						}
						catch (java.net.URISyntaxException)
						{
							streamSource.setSystemId(baseURI);
						}
					}
					sources[i] = streamSource;
				}
				else
				{
					sources[i] = new StandardURIResolver(config).resolve(locations[i], baseURI);
				}
			}
			return sources;
		}
	}
}
