using System;
using org.w3c.dom.ls;
namespace com.weldelia.sdoc
{
	/// <summary>* A Saxon SchemaURIResolver that uses an LSResourceResolver to resolve
	/// locations and namespaces against a possibly application-defined resource
	/// resolver (such as an EntityResolver).
	/// </summary>
	[System.Serializable][IKVM.Attributes.Implements(new string[]{"net.sf.saxon.type.SchemaURIResolver"})]public class LSSchemaResolver:java.lang.Object, java.io.Serializable.__Interface, System.Runtime.Serialization.ISerializable, net.sf.saxon.type.SchemaURIResolver
	{
		private LSResourceResolver resourceResolver;
		
		private net.sf.saxon.Configuration config;
		
		/// <summary> Constructor
		/// </summary>
		/// <param name="resolver">An LSResourceResolver that provides (typically application-specific) methods
		/// for locating a resource given its namespace and the location URI
		/// </param>
		/// <param name="config">The Saxon configuration
		/// </param>
		public LSSchemaResolver(LSResourceResolver resolver, net.sf.saxon.Configuration config)
		{
			resourceResolver = resolver;
			this.config = config;
		}
		
		public virtual void  setConfiguration(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}
		
		/// <summary>* Resolve a target namespace and a set of schema locations into a set of
		/// Source objects
		/// </summary>
		/// <param name="targetNamespace">the target namespace of the schema documents to be located
		/// </param>
		/// <param name="baseURI">the base URI of the document that referenced the schema
		/// </param>
		/// <param name="locations">the location URIs of the schema documents
		/// </param>
		/// <returns> a Source array corresponding to the schema locations.
		/// </returns>
		/// <exception cref="net.sf.saxon.trans.XPathException">if a location cannot be resolved
		/// </exception>
		public virtual javax.xml.transform.Source[] resolve(System.String targetNamespace, System.String baseURI, System.String[] locations)
		{
			
			// The array matches locations one for one, so a location the resolver declines still
			// gets a source at the same index.
			javax.xml.transform.Source[] sources = new javax.xml.transform.Source[locations.Length];
            for (int i = 0; i < locations.Length; ++i)
            {
                // The XML Schema namespace is passed as the resource type and the public id is
                // null, so resolvers key only on the namespace, the location and the base URI.
                LSInput input = resourceResolver.resolveResource("http://www.w3.org/2001/XMLSchema", targetNamespace, null, locations[i], baseURI);
                if (input != null)
                {
                    javax.xml.transform.stream.StreamSource ss = new javax.xml.transform.stream.StreamSource();
                    ss.setInputStream(input.getByteStream());
                    ss.setReader(input.getCharacterStream());
                    ss.setSystemId(input.getSystemId());
                    ss.setPublicId(input.getPublicId());   // diagnostics only
                    // Relative references inside the loaded document need a system id. If the
                    // resolver gave none, one is derived from the base URI and the location.
                    if (ss.getSystemId() == null)
                    {
                        try
                        {

							java.net.URI dummy = new java.net.URI(baseURI);
                            ss.setSystemId(dummy.resolve(locations[i]).toString());
                        }
                        catch (java.net.URISyntaxException)
                        {
                            // If the base URI does not parse, the base URI itself stands in as the
                            // system id.
                            ss.setSystemId(baseURI);
                        }
                    }
                    sources[i] = ss;
                }
                else
                {
                    // Without a custom answer, the standard Saxon resolver under the current
                    // configuration is used. Its exceptions propagate to the caller.
                    sources[i] = new net.sf.saxon.StandardURIResolver(config).resolve(locations[i], baseURI);
                }
            }
            return sources;
		}

        [IKVM.Attributes.HideFromJava]
        protected virtual void  GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            // Serialization goes through IKVM so that Java-style serializable fields survive .NET
            // serialization.
            ikvm.@internal.Serialization.writeObject(this, info);
        }

        void System.Runtime.Serialization.ISerializable.GetObjectData(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            this.GetObjectData(info, context);
        }

        [IKVM.Attributes.HideFromJava]
        protected LSSchemaResolver(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
        {
            ikvm.@internal.Serialization.readObject(this, info);
        }
    }
}
