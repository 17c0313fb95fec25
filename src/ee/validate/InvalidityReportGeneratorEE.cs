/*
 * Writes an XML validation report as a stream of StAX events into a Saxon Receiver, which comes
 * either from a Destination or is passed in directly. Each constructor that takes a target, and
 * each setter for one, wraps that target in a NamespaceReducer and a StreamWriterToReceiver. The
 * resulting writer is shared by every reporting method. startReporting opens the validation-report
 * root once, reportInvalidity appends error and contributing-node elements and counts errors, and
 * endReporting appends meta-data, closes the document and marks the generator closed, after which
 * start, report and end calls return without writing.
 */
using System;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;


namespace com.weldelia.ee.validate
{
	public class InvalidityReportGeneratorEE : net.sf.saxon.lib.InvalidityReportGenerator
	{
		/// <summary>
		/// Set only by setDestination or the Destination constructor; it stays null when a Receiver
		/// is supplied directly.
		/// </summary>
		private net.sf.saxon.s9api.Destination destination;

		/// <summary>
		/// Not incremented anywhere in this class; it is read by getWarningCount and written as the
		/// results element's warnings attribute.
		/// </summary>
		private int warningCount;

		/// <summary>
		/// Incremented once per reportInvalidity call made while open, before anything is written,
		/// so an error whose output fails is still counted.
		/// </summary>
		private int errorCount;

		/// <summary>
		/// Defaults to "1.0" and is written as the schema element's xsd-version attribute.
		/// </summary>
		private string xsdversion;

		/// <summary>
		/// Errors and contributing nodes carry their own system-id attribute only when it differs
		/// from this value, which the root element already holds.
		/// </summary>
		private string systemId;

		private string schemaName;

		/// <summary>
		/// Non-null only when the receiver given to the Receiver constructor or setReceiver is a
		/// Builder; endReporting then returns that builder's root.
		/// </summary>
		private net.sf.saxon.@event.Builder builder;

		/// <summary>
		/// Every report method writes through this; it stays null until a target-taking
		/// constructor, setDestination or setReceiver has run, so one of those must come before
		/// reporting.
		/// </summary>
		private javax.xml.stream.XMLStreamWriter writer;

		/// <summary>
		/// Set once endReporting has finished the document; start, report and end calls check it
		/// first.
		/// </summary>
		private bool closed;

		/// <summary>
		/// Keeps the root element from being opened twice when startReporting is called more than
		/// once.
		/// </summary>
		internal bool started;

		[LineNumberTable(new byte[]
		{
			159, 188, 233, 53, 103, 103, 103, 107, 103, 167,
			231, 160, 168, 231, 159, 92
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public InvalidityReportGeneratorEE(net.sf.saxon.Configuration config) : base(config)
		{
			// This constructor leaves the writer unset, so setDestination or setReceiver must be
			// called before reporting starts.
			this.destination = null;
			this.warningCount = 0;
			this.errorCount = 0;
			this.xsdversion = "1.0";
			this.systemId = null;
			this.schemaName = null;
			this.closed = false;
			this.started = false;
		}

		[LineNumberTable(new byte[]
		{
			44, 103, 98, 107, 10, 166, 103, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.s9api.SaxonApiException" })]
		public virtual void setDestination(net.sf.saxon.s9api.Destination destination)
		{
			this.destination = destination;
			// The receiver is built from this generator's configuration with its default
			// serialization properties, and events pass through a NamespaceReducer before reaching
			// it.
			net.sf.saxon.@event.Receiver z = destination.getReceiver(this.getConfiguration().makePipelineConfiguration(), this.getConfiguration().obtainDefaultSerializationProperties());
			net.sf.saxon.@event.NamespaceReducer namespaceReducer = new net.sf.saxon.@event.NamespaceReducer(z);
			this.writer = new net.sf.saxon.@event.StreamWriterToReceiver(namespaceReducer);
		}

		public virtual net.sf.saxon.s9api.Destination getDestination()
		{
			return this.destination;
		}

		public override void setXsdVersion(string version)
		{
			this.xsdversion = version;
		}

		[LineNumberTable(new byte[]
		{
			160, 100, 104, 129, 103, 131, 188, 2, 193, 139,
			103, 107, 112, 149, 136, 223, 9, 2, 97, 172
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void startReporting(string systemId)
		{
			// A closed generator ignores further starts.
			if (this.closed)
			{
				return;
			}
			this.systemId = systemId;
			if (systemId != null)
			{
				try
				{
					// The id is stored in the string form of a parsed java.net.URI when it parses;
					// on a syntax error the value is kept exactly as passed.
					this.systemId = new java.net.URI(systemId).toString();
				}
				catch (java.net.URISyntaxException)
				{
					// keep the system id as given
				}
			}
			if (!this.started)
			{
				try
				{
					// started is set before anything is written, so a failed write still stops a
					// later call from emitting a second root.
					this.started = true;
					this.writer.writeStartDocument();
					// Report elements use the report namespace as the default, so they are written
					// without a prefix.
					this.writer.setDefaultNamespace(REPORT_NS);
					// The root stays open until endReporting; errors and meta-data become its
					// children.
					this.writer.writeStartElement(REPORT_NS, "validation-report");
					if (this.systemId != null)
					{
						this.writer.writeAttribute("system-id", this.systemId);
					}
				}
				catch (javax.xml.stream.XMLStreamException ex)
				{
					javax.xml.stream.XMLStreamException e = ByteCodeHelper.MapException<javax.xml.stream.XMLStreamException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
					// Stream errors are rethrown as XPathException, the exception type this method
					// declares.
					throw new net.sf.saxon.trans.XPathException(e);
				}
			}
		}

		[LineNumberTable(new byte[]
		{
			160, 129, 104, 130, 134, 104, 144, 107, 107, 107,
			185, 2, 97, 140, 104, 140
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[Signature("()Lnet/sf/saxon/om/Sequence<*>;")]
		public override net.sf.saxon.om.Sequence endReporting()
		{
			if (this.closed)
			{
				return null;
			}
			// Meta-data is written after all errors as the last child of the root, so the counts
			// it records are final.
			this.createMetaData();
			try
			{
				if (!this.started)
				{
					string message = "Reporting not started";
					throw new java.lang.IllegalStateException(message);
				}
				this.writer.writeEndElement();
				this.writer.writeEndDocument();
				// closed is set only after the end events and close succeed; if any of them
				// throws, the generator stays open.
				this.writer.close();
				this.closed = true;
			}
			catch (javax.xml.stream.XMLStreamException ex)
			{
				javax.xml.stream.XMLStreamException e = ByteCodeHelper.MapException<javax.xml.stream.XMLStreamException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
				throw new net.sf.saxon.trans.XPathException(e);
			}
			// With a Builder receiver the built report document is returned; otherwise the base
			// class supplies the result.
			if (this.builder != null)
			{
				return this.builder.getCurrentRoot();
			}
			return base.endReporting();
		}

		[LineNumberTable(new byte[]
		{
			160, 161, 117, 117, 127, 31, 117, 107, 117, 127,
			16, 127, 16, 107, 117, 104, 150, 118, 107, 117,
			123, 107, 189, 2, 97, 140
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void createMetaData()
		{
			try
			{
				// Writes meta-data with four children: validator (product name and edition code
				// joined by a hyphen, plus version), results (error and warning counts), schema
				// (optional file name and XSD version) and run (current date-time).
				this.writer.writeStartElement(REPORT_NS, "meta-data");
				this.writer.writeStartElement(REPORT_NS, "validator");
				this.writer.writeAttribute("name", new java.lang.StringBuilder().append(net.sf.saxon.Version.getProductName()).append("-").append(this.getConfiguration().getEditionCode()).toString());
				this.writer.writeAttribute("version", net.sf.saxon.Version.getProductVersion());
				this.writer.writeEndElement();
				this.writer.writeStartElement(REPORT_NS, "results");
				// Counts become decimal strings; for example, three reported errors give
				// errors="3".
				this.writer.writeAttribute("errors", new java.lang.StringBuilder().append("").append(this.errorCount).toString());
				this.writer.writeAttribute("warnings", new java.lang.StringBuilder().append("").append(this.warningCount).toString());
				this.writer.writeEndElement();
				this.writer.writeStartElement(REPORT_NS, "schema");
				if (this.schemaName != null)
				{
					this.writer.writeAttribute("file", this.schemaName);
				}
				this.writer.writeAttribute("xsd-version", this.xsdversion);
				this.writer.writeEndElement();
				this.writer.writeStartElement(REPORT_NS, "run");
				this.writer.writeAttribute("at", net.sf.saxon.value.DateTimeValue.getCurrentDateTime(null).getStringValue());
				this.writer.writeEndElement();
				// Closes meta-data only; the root element is closed afterwards by endReporting.
				this.writer.writeEndElement();
			}
			catch (javax.xml.stream.XMLStreamException ex)
			{
				javax.xml.stream.XMLStreamException e = ByteCodeHelper.MapException<javax.xml.stream.XMLStreamException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
				throw new net.sf.saxon.trans.XPathException(e);
			}
		}

		[LineNumberTable(new byte[]
		{
			7, 233, 42, 103, 103, 103, 107, 103, 167, 231,
			160, 168, 231, 159, 103, 103, 115, 103, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.s9api.SaxonApiException" })]
		public InvalidityReportGeneratorEE(net.sf.saxon.Configuration config, net.sf.saxon.s9api.Destination destination) : base(config)
		{
			this.destination = null;
			this.warningCount = 0;
			this.errorCount = 0;
			this.xsdversion = "1.0";
			this.systemId = null;
			this.schemaName = null;
			this.closed = false;
			this.started = false;
			this.destination = destination;
			// Same wiring as setDestination, but it uses the config argument directly.
			net.sf.saxon.@event.Receiver z = destination.getReceiver(config.makePipelineConfiguration(), config.obtainDefaultSerializationProperties());
			net.sf.saxon.@event.NamespaceReducer namespaceReducer = new net.sf.saxon.@event.NamespaceReducer(z);
			this.writer = new net.sf.saxon.@event.StreamWriterToReceiver(namespaceReducer);
		}

		[LineNumberTable(new byte[]
		{
			21, 233, 28, 103, 103, 103, 107, 103, 167, 231,
			160, 168, 231, 159, 117, 104, 140, 103, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public InvalidityReportGeneratorEE(net.sf.saxon.Configuration config, net.sf.saxon.@event.Receiver receiver) : base(config)
		{
			this.destination = null;
			this.warningCount = 0;
			this.errorCount = 0;
			this.xsdversion = "1.0";
			this.systemId = null;
			this.schemaName = null;
			this.closed = false;
			this.started = false;
			// Only a Builder is remembered, because endReporting needs its root; any other
			// receiver is only written to.
			if (receiver is net.sf.saxon.@event.Builder)
			{
				this.builder = (net.sf.saxon.@event.Builder)receiver;
			}
			net.sf.saxon.@event.NamespaceReducer namespaceReducer = new net.sf.saxon.@event.NamespaceReducer(receiver);
			this.writer = new net.sf.saxon.@event.StreamWriterToReceiver(namespaceReducer);
		}

		[LineNumberTable(new byte[]
		{
			30, 104, 140, 103, 108
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override void setReceiver(net.sf.saxon.@event.Receiver receiver)
		{
			if (receiver is net.sf.saxon.@event.Builder)
			{
				this.builder = (net.sf.saxon.@event.Builder)receiver;
			}
			net.sf.saxon.@event.NamespaceReducer namespaceReducer = new net.sf.saxon.@event.NamespaceReducer(receiver);
			this.writer = new net.sf.saxon.@event.StreamWriterToReceiver(namespaceReducer);
		}

		public override void setSystemId(string id)
		{
			this.systemId = id;
		}

		public override void setSchemaName(string name)
		{
			this.schemaName = name;
		}

		public override int getErrorCount()
		{
			return this.errorCount;
		}

		public override int getWarningCount()
		{
			return this.warningCount;
		}

		public override javax.xml.stream.XMLStreamWriter getWriter()
		{
			return this.writer;
		}

		[LineNumberTable(new byte[]
		{
			95, 104, 129, 142, 117, 105, 155, 105, 155, 104,
			155, 123, 182, 105, 251, 69, 104, 150, 104, 155,
			113, 139, 107, 108, 126, 117, 118, 123, 150, 105,
			155, 105, 155, 118, 123, 150, 107, 245, 69, 2,
			98, 141
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void reportInvalidity(net.sf.saxon.lib.Invalidity failure)
		{
			if (this.closed)
			{
				return;
			}
			this.errorCount++;
			try
			{
				this.writer.writeStartElement(REPORT_NS, "error");
				// A line of -1 is left out; a column is written only when it is above -1.
				if (failure.getLineNumber() != -1)
				{
					this.writer.writeAttribute("line", java.lang.String.valueOf(failure.getLineNumber()));
				}
				if (failure.getColumnNumber() > -1)
				{
					this.writer.writeAttribute("column", java.lang.String.valueOf(failure.getColumnNumber()));
				}
				if (failure.getPath() != null)
				{
					this.writer.writeAttribute("path", failure.getPath().toString());
				}
				// Left out when it equals the report's own system id.
				if (failure.getSystemId() != null && !(failure.getSystemId() == this.systemId))
				{
					this.writer.writeAttribute("system-id", failure.getSystemId());
				}
				if (failure.getSchemaPart() != -1)
				{
					this.writer.writeAttribute("xsd-part", java.lang.String.valueOf(failure.getSchemaPart()));
				}
				if (failure.getConstraintName() != null)
				{
					// The presence test uses the constraint name, but the attribute value is the
					// constraint reference.
					this.writer.writeAttribute("constraint", failure.getConstraintReference());
				}
				if (failure.getContextPath() != null)
				{
					this.writer.writeAttribute("context-path", failure.getContextPath().toString());
				}
				// The failure message becomes the text content of the error element.
				this.writer.writeCharacters(failure.getMessage());
				this.writer.writeEndElement();
				// Only a ValidationFailure supplies offending nodes; each one becomes a
				// contributing-node sibling after the closed error element, not a child of it.
				if (failure is net.sf.saxon.type.ValidationFailure)
				{
					java.util.List offendingNodes = ((net.sf.saxon.type.ValidationFailure)failure).getOffendingNodes();
					java.util.Iterator enumerator = offendingNodes.iterator();
					while (enumerator.hasNext())
					{
						net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo)enumerator.next();
						this.writer.writeStartElement(REPORT_NS, "contributing-node");
						this.writer.writeAttribute("type", net.sf.saxon.type.Type.displayTypeName(node));
						// Content is included only for node kind 3 with a string value under 200
						// characters; a 250-character value, for example, is omitted.
						if (node.getNodeKind() == 3 && java.lang.String.instancehelper_length(node.getStringValue()) < 200)
						{
							this.writer.writeAttribute("content", node.getStringValue());
						}
						if (node.getLineNumber() != -1)
						{
							this.writer.writeAttribute("line", java.lang.String.valueOf(node.getLineNumber()));
						}
						if (node.getColumnNumber() > -1)
						{
							this.writer.writeAttribute("column", java.lang.String.valueOf(node.getColumnNumber()));
						}
						// The node's path is always written, unlike the optional position and
						// system-id attributes.
						this.writer.writeAttribute("path", net.sf.saxon.tree.util.Navigator.getPath(node));
						if (node.getSystemId() != null && !(node.getSystemId() == this.systemId))
						{
							this.writer.writeAttribute("system-id", node.getSystemId());
						}
						this.writer.writeEndElement();
					}
				}
			}
			catch (javax.xml.stream.XMLStreamException ex)
			{
				javax.xml.stream.XMLStreamException e = ByteCodeHelper.MapException<javax.xml.stream.XMLStreamException>(ex, ByteCodeHelper.MapFlags.NoRemapping);
				throw new net.sf.saxon.trans.XPathException(e);
			}
		}
	}
}
