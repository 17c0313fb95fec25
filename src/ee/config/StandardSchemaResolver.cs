/*
 * Turns a schema import (target namespace, base URI and location hints) into sources to load. An
 * import of a namespace already present is skipped unless multiple imports are enabled. Two
 * well-known namespaces are served from resources fetched through StandardEntityResolver. Every
 * other location goes through a user URI resolver first, with the configuration's system resolver
 * as the fallback. The configuration must be set, by constructor or by setConfiguration, before
 * resolve is called.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.config;
using ikvm.@internal;
using java.lang;
using IKVM.Attributes;
using java.io;
using java.lang;
using javax.xml.transform;
using javax.xml.transform.sax;
using javax.xml.transform.stream;
using net.sf.saxon;
using net.sf.saxon.lib;
using java.lang;
using net.sf.saxon.trans;
using org.xml.sax;
using java.lang;
using java.lang;
using java.lang;
namespace com.weldelia.ee.config
{
	public class StandardSchemaResolver : java.lang.Object, SchemaURIResolver
	{
		// Fields
		private EnterpriseConfiguration config;
		/// <summary>
		/// This field is optional; when it is null, resolve fills it from the configuration and
		/// keeps that resolver for later calls.
		/// </summary>
		private URIResolver uriResolver;
		[IKVM.Attributes.Modifiers(IKVM.Attributes.Modifiers.Private | IKVM.Attributes.Modifiers.Static | IKVM.Attributes.Modifiers.Final)]
		private static StreamSource[] EMPTY_SOURCE_ARRAY;
		
		// Methods
		[LineNumberTable(new byte[] { 159, 182, 104, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public StandardSchemaResolver(EnterpriseConfiguration config) {
			this.config = config;
		}
		
		[LineNumberTable(new byte[] { 159, 186, 104, 103, 103 }), MethodImpl(MethodImplOptions.NoInlining)]
		public StandardSchemaResolver(EnterpriseConfiguration config, URIResolver resolver) {
			this.config = config;
			this.uriResolver = resolver;
		}
		
		[LineNumberTable(new byte[] { 159, 173, 104 }), MethodImpl(MethodImplOptions.NoInlining)]
		public StandardSchemaResolver() {
		}
		
		[LineNumberTable(new byte[] { 6, 108 })]
		public virtual void setConfiguration(Configuration config) {
			// The cast fails for a Configuration that is not an EnterpriseConfiguration.
			this.config = (EnterpriseConfiguration) config;
		}
		
		public virtual Configuration getConfiguration() {
			return this.config;
		}
		
		[LineNumberTable(new byte[] { 45, 104, 144, 127, 11, 134, 141, 113, 112, 141, 113, 176, 104, 202, 104, 145, 104, 
			242, 69, 101, 247, 50, 233, 81, 121, 98 }), MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public virtual Source[] resolve(string targetNamespace, string baseURI, string[] locations) {
			if (this.config == null)
			{
				string message = "No configuration supplied to schema URI resolver";
				throw new NullPointerException(message);
			}
			// This assumes the property holds a Boolean. An empty array means nothing more is
			// loaded for this namespace.
			if (this.config.isSchemaAvailable(targetNamespace) && !((java.lang.Boolean) this.config.getConfigurationProperty(Feature.MULTIPLE_SCHEMA_IMPORTS)).booleanValue())
			{
				return EMPTY_SOURCE_ARRAY;
			}
			// These two namespaces never consult the location hints.
			if ("http://www.w3.org/1999/xlink".Equals(targetNamespace))
			{
				InputSource source = StandardEntityResolver.fetch("w3c/xlink/xlink.xsd", this.config);
				return new Source[] { new SAXSource(source) };
			}
			if ("http://www.w3.org/2005/xpath-functions".Equals(targetNamespace))
			{
				InputSource source = StandardEntityResolver.fetch("xpath-functions.xsd", this.config);
				return new Source[] { new SAXSource(source) };
			}
			try
			{
				// There is one source per location hint, in order, so an empty hint array yields
				// an empty result.
				Source[] sources = new Source[locations.Length];
				for (int i = 0; i < locations.Length; i++)
				{
					if (this.uriResolver == null)
					{
						this.uriResolver = this.config.getURIResolver();
					}
					if (this.uriResolver != null)
					{
						sources[i] = this.uriResolver.resolve(locations[i], baseURI);
					}
					// The fallback covers both a missing user resolver and one that returns null
					// for this location.
					if (sources[i] == null)
					{
						sources[i] = this.config.getSystemURIResolver().resolve(locations[i], baseURI);
					}
				}
				return sources;
			}
			catch (TransformerException exception)
			{
				// Resolver failures surface as XPathException, the only checked exception the
				// method declares.
				throw XPathException.makeXPathException(exception);
			}
		}
		
		[LineNumberTable(25)]
		static StandardSchemaResolver() {
			EMPTY_SOURCE_ARRAY = new StreamSource[0];
		}
	}
}
