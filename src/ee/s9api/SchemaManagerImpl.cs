/*
 * Wraps a Processor as a SchemaManager, keeping most settings in the processor's underlying
 * configuration. The XSD version is stored as a configuration property; the schema URI resolver is
 * stored on the configuration cast to EnterpriseConfiguration. Loading, importing and exporting
 * schema components delegate to the configuration, and checked Saxon exceptions are rethrown as
 * SaxonApiException. Only the error listener is held here, and load passes it to addSchemaSource.
 */
using System;

using javax.xml.transform;

using com.weldelia.config;

using net.sf.saxon;

using Destination = net.sf.saxon.s9api.Destination;

using Processor = net.sf.saxon.s9api.Processor;

using SchemaManager = net.sf.saxon.s9api.SchemaManager;

using SaxonApiException = net.sf.saxon.s9api.SaxonApiException;

using net.sf.saxon.@event;

using net.sf.saxon.lib;

using net.sf.saxon.s9api;

using net.sf.saxon.trans;

using net.sf.saxon.type;

using IllegalArgumentException = java.lang.IllegalArgumentException;

using ErrorListener = javax.xml.transform.ErrorListener;

namespace com.weldelia.ee.s9api
{
	public class SchemaManagerImpl : SchemaManager
	{
		private Processor processor;

		/// <summary>
		/// Null until setErrorListener is called; load passes it on unchanged.
		/// </summary>
		private ErrorListener errorListener;

		public SchemaManagerImpl(Processor processor)
		{
			this.processor = processor;
			errorListener = null;
		}

		public override void setXsdVersion(string version)
		{
			// Only "1.0" and "1.1" are accepted; any other string, or null, throws
			// IllegalArgumentException.
			if ("1.0".Equals(version) || "1.1".Equals(version))
			{
				processor.setConfigurationProperty("http://saxon.sf.net/feature/xsd-version", version);
			}
			else
			{
				string s = "XsdVersion";
				throw new IllegalArgumentException(s);
			}
		}

		public override string getXsdVersion()
		{
			// The configuration keeps the version as a number: 10 reads back as "1.0", and every
			// other value reads as "1.1".
			return processor.getUnderlyingConfiguration().getXsdVersion() == 10 ? "1.0" : "1.1";
		}

		public override void setErrorListener(ErrorListener listener)
		{
			errorListener = listener;
		}

		public override ErrorListener getErrorListener()
		{
			return errorListener;
		}

		/// <summary>
		/// The cast requires the underlying configuration to be an EnterpriseConfiguration;
		/// otherwise it throws.
		/// </summary>
		public override void setSchemaURIResolver(SchemaURIResolver resolver)
		{
			((EnterpriseConfiguration)processor.getUnderlyingConfiguration()).setSchemaURIResolver(resolver);
		}

		public override SchemaURIResolver getSchemaURIResolver()
		{
			return ((EnterpriseConfiguration)processor.getUnderlyingConfiguration()).getSchemaURIResolver();
		}

		public override void load(Source source)
		{
			try
			{
				processor.getUnderlyingConfiguration().addSchemaSource(source, errorListener);
			}
			catch (SchemaException ex)
			{
				throw new SaxonApiException(ex);
			}
		}

		public override void importComponents(Source source)
		{
			try
			{
				processor.getUnderlyingConfiguration().importComponents(source);
			}
			catch (XPathException ex)
			{
				throw new SaxonApiException(ex);
			}
		}

		public override void exportComponents(Destination destination)
		{
			try
			{
				net.sf.saxon.Configuration underlyingConfiguration = processor.getUnderlyingConfiguration();
				// The receiver comes from the destination, using the configuration's pipeline
				// settings and default serialization properties; components are then written into
				// it.
				Receiver receiver = destination.getReceiver(underlyingConfiguration.makePipelineConfiguration(), underlyingConfiguration.obtainDefaultSerializationProperties());
				underlyingConfiguration.exportComponents(receiver);
			}
			catch (XPathException ex)
			{
				throw new SaxonApiException(ex);
			}
		}

		/// <summary>
		/// Each call returns a new validator tied to the same processor.
		/// </summary>
		public override SchemaValidator newSchemaValidator()
		{
			return new SchemaValidatorImpl(processor);
		}
	}
}
