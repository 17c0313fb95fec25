/*
 * Adapts an LSResourceResolver to Saxon's schema URI resolution. Each location is offered to the
 * wrapped resolver, and its LSInput is copied into a StreamSource; any location the resolver
 * declines goes to Saxon's standard resolver, built from the stored configuration.
 */
using System;
using java.net;
using javax.xml.transform;
using javax.xml.transform.stream;
using net.sf.saxon;
using net.sf.saxon.lib;
using org.w3c.dom.ls;
namespace com.weldelia.schema.sdoc
{
	[Serializable]
	public class LSSchemaResolver : SchemaURIResolver, java.io.Serializable.__Interface
	{
		public LSSchemaResolver(LSResourceResolver resolver, Configuration config)
		{
			this.resourceResolver = resolver;
			this.config = config;
		}

		public virtual void setConfiguration(Configuration config)
		{
			this.config = config;
		}

		public virtual Source[] resolve(string targetNamespace, string baseURI, string[] locations)
		{
			Source[] sources = new Source[locations.Length];
			for (int i = 0; i < locations.Length; i++)
			{
				// Passing the XML Schema namespace as the resource type tells the resolver that a
				// schema document is wanted.
				LSInput input = this.resourceResolver.resolveResource("http://www.w3.org/2001/XMLSchema", targetNamespace, null, locations[i], baseURI);
				if (input != null)
				{
					StreamSource source = new StreamSource();
					source.setInputStream(input.getByteStream());
					source.setReader(input.getCharacterStream());
					source.setSystemId(input.getSystemId());
					source.setPublicId(input.getPublicId());
					// With no system ID from the input, the location is resolved against baseURI,
					// so base ".../main.xsd" and location "types.xsd" give ".../types.xsd". An
					// unparsable base is used as it stands.
					if (source.getSystemId() == null)
					{
						try
						{
							URI baseUri = new URI(baseURI);
							source.setSystemId(baseUri.resolve(locations[i]).ToString());
						}
						catch (URISyntaxException)
						{
							source.setSystemId(baseURI);
						}
					}
					sources[i] = source;
				}
				else
				{
					StandardURIResolver standardResolver = new StandardURIResolver(this.config);
					sources[i] = standardResolver.resolve(locations[i], baseURI);
				}
			}
			return sources;
		}

		private readonly LSResourceResolver resourceResolver;

		private Configuration config;
	}
}
