// Stand-in for the base engine's InvalidityReportGenerator: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class InvalidityReportGenerator : java.lang.Object, net.sf.saxon.lib.InvalidityHandler
	{
		public InvalidityReportGenerator()
		{
		}

		private readonly net.sf.saxon.Configuration configuration;

		public InvalidityReportGenerator(net.sf.saxon.Configuration configuration0)
		{
			configuration = configuration0;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		// The namespace of the report elements; the stand-in names its own.
		public const string REPORT_NS = "urn:x-engine-stand-in:validation-report";

		public virtual void createMetaData()
		{
		}

		public virtual net.sf.saxon.om.Sequence endReporting()
		{
			throw new net.sf.saxon.trans.XPathException("InvalidityReportGenerator.endReporting is not available in the engine stand-in");
		}

		public virtual int getErrorCount()
		{
			throw new net.sf.saxon.trans.XPathException("InvalidityReportGenerator.getErrorCount is not available in the engine stand-in");
		}

		public virtual int getWarningCount()
		{
			throw new net.sf.saxon.trans.XPathException("InvalidityReportGenerator.getWarningCount is not available in the engine stand-in");
		}

		/// <summary>
		/// Empty here, so nothing is recorded; Saxon writes each invalidity into the report.
		/// </summary>
		public virtual void reportInvalidity(net.sf.saxon.lib.Invalidity failure)
		{
		}

		private net.sf.saxon.@event.Receiver receiver;

		public virtual void setReceiver(net.sf.saxon.@event.Receiver receiver)
		{
			this.receiver = receiver;
		}

		private string schemaName;

		public virtual void setSchemaName(string name)
		{
			this.schemaName = name;
		}

		private string systemId;

		public virtual void setSystemId(string id)
		{
			this.systemId = id;
		}

		private string xsdVersion;

		public virtual void setXsdVersion(string version)
		{
			this.xsdVersion = version;
		}

		public virtual void startReporting(string systemId)
		{
		}

		public virtual global::javax.xml.stream.XMLStreamWriter getWriter()
		{
			throw new net.sf.saxon.trans.XPathException("InvalidityReportGenerator.getWriter is not available in the engine stand-in");
		}
	}
}
