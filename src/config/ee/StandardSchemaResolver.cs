/*
 * Supplies schema documents for a schema import or include, given a target namespace, a base URI
 * and location hints. The configuration must be set, through the constructor or setConfiguration,
 * before resolve is called, or resolve throws. When the namespace is already loaded, resolve
 * returns nothing unless the multiple-imports property allows another load. It serves the XLink
 * and XPath functions namespaces from resources fetched by StandardEntityResolver. Otherwise it
 * resolves each location hint through the configuration's URI resolver and falls back to the
 * system resolver.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;

using com.weldelia.config;
using net.sf.saxon;
using net.sf.saxon.lib;
using net.sf.saxon.trans;
using javax.xml.transform;
using javax.xml.transform.sax;
using javax.xml.transform.stream;
using org.xml.sax;

namespace com.weldelia.config.ee
{
	[Implements(new string[]
	{
		"net.sf.saxon.lib.SchemaURIResolver"
	})]
	public class StandardSchemaResolver : java.lang.Object, net.sf.saxon.lib.SchemaURIResolver
	{
		// Set either by the constructor that takes a configuration or by setConfiguration; resolve
		// refuses to run while it is null.
		[Modifiers(Modifiers.Private)]
		private EnterpriseConfiguration config;

		// Shared zero-length result for an already loaded namespace, created once in the static
		// constructor.
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static StreamSource[] EMPTY_SOURCE_ARRAY;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 181, 104,
			103
		})]
		public StandardSchemaResolver(EnterpriseConfiguration config)
		{
			this.config = config;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159,
			172,
			104
		})]
		public StandardSchemaResolver()
		{
		}

		[LineNumberTable(new byte[]
		{
			0,
			108
		})]
		public virtual void setConfiguration(Configuration config)
		{
			// A Configuration that is not an EnterpriseConfiguration makes this cast throw
			// InvalidCastException.
			this.config = (EnterpriseConfiguration)config;
		}

		public virtual Configuration getConfiguration()
		{
			return this.config;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			39,
			104,
			144,
			127,
			11,
			134,
			141,
			113,
			112,
			141,
			113,
			176,
			108,
			104,
			199,
			99,
			237,
			69,
			101,
			247,
			53,
			230,
			78,
			124,
			98
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public virtual Source[] resolve(string targetNamespace, string baseURI, string[] locations)
		{
			if (this.config == null)
			{
				throw new java.lang.NullPointerException("No configuration supplied to schema URI resolver");
			}
			// The property value is cast to java.lang.Boolean and unboxed, so it must yield a
			// Boolean here.
			if (this.config.isSchemaAvailable(targetNamespace)
				&& !((java.lang.Boolean)this.config.getConfigurationProperty("http://saxon.sf.net/feature/multipleSchemaImports")).booleanValue())
			{
				return StandardSchemaResolver.EMPTY_SOURCE_ARRAY;
			}
			if ("http://www.w3.org/1999/xlink".Equals(targetNamespace))
			{
				InputSource xlinksource = net.sf.saxon.lib.StandardEntityResolver.fetch("w3c/xlink/xlink.xsd", this.config);
				return new Source[]
				{
					new SAXSource(xlinksource)
				};
			}
			if ("http://www.w3.org/2005/xpath-functions".Equals(targetNamespace))
			{
				InputSource xpathsource = net.sf.saxon.lib.StandardEntityResolver.fetch("xpath-functions.xsd", this.config);
				return new Source[]
				{
					new SAXSource(xpathsource)
				};
			}
			try
			{
				URIResolver resolver = this.config.getURIResolver();
				// One slot per location hint, in the same order; an empty hint array gives an
				// empty result.
				Source[] sources = new Source[locations.Length];
				for (int i = 0; i < locations.Length; i++)
				{
					// The user resolver is asked first. If there is none, or it returns null for a
					// hint, that hint goes to the system resolver.
					if (resolver != null)
					{
						sources[i] = resolver.resolve(locations[i], baseURI);
					}
					if (sources[i] == null)
					{
						sources[i] = this.config.getSystemURIResolver().resolve(locations[i], baseURI);
					}
				}
				return sources;
			}
			catch (TransformerException ex)
			{
				// Turns the transformer failure into an XPathException, the only exception type
				// resolve declares.
				TransformerException t = ByteCodeHelper.MapException<TransformerException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
				throw XPathException.makeXPathException(t);
			}
		}

		[LineNumberTable(24)]
		static StandardSchemaResolver()
		{
			StandardSchemaResolver.EMPTY_SOURCE_ARRAY = new StreamSource[0];
		}
	}
}
