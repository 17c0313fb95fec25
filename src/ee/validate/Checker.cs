/*
 * Base class for receivers that only need a few XML events: every event method here does nothing,
 * so a subclass overrides just the events it inspects. It stores the pipeline configuration and
 * system identifier it is given and returns them on request. The configuration getter reads
 * through the stored pipeline configuration, so setPipelineConfiguration has to be called before
 * it.
 */
using System;
using net.sf.saxon;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.@event;

namespace com.weldelia.ee.validate
{
	/// <summary>
	/// Implementing Result as well as Receiver lets an instance be passed wherever a transform
	/// Result is expected.
	/// </summary>
	public abstract class Checker : java.lang.Object, Receiver, javax.xml.transform.Result
	{
		public Checker()
		{
		}

		public virtual void attribute(NodeName nameCode, SimpleType typeCode, java.lang.CharSequence value, Location locationId, int properties)
		{
		}

		public virtual void characters(java.lang.CharSequence chars, Location locationId, int properties)
		{
		}

		public virtual void close()
		{
		}

		public virtual void comment(java.lang.CharSequence content, Location locationId, int properties)
		{
		}

		public virtual void endDocument()
		{
		}

		public virtual void endElement()
		{
		}

		public virtual Configuration getConfiguration()
		{
			// Until setPipelineConfiguration has been called, pipe is null and this call throws.
			return pipe.getConfiguration();
		}

		public virtual PipelineConfiguration getPipelineConfiguration()
		{
			return pipe;
		}
		public virtual void @namespace(NamespaceBindingSet namespaceBindings, int properties)
		{
		}

		public virtual void open()
		{
		}

		public virtual void processingInstruction(string name, java.lang.CharSequence data, Location locationId, int properties)
		{
		}

		public virtual void setPipelineConfiguration(PipelineConfiguration config)
		{
			pipe = config;
		}

		public virtual void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public virtual void setUnparsedEntity(string name, string systemID, string publicID)
		{
		}

		public virtual void startContent()
		{
		}

		public virtual void startDocument(int properties)
		{
		}

		public virtual void startElement(NodeName nameCode, SchemaType typeCode, Location location, int properties)
		{
		}

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual bool usesTypeAnnotations()
		{
			// Returning false declares that this receiver does not need type annotations on the
			// events it receives.
			return false;
		}

		public virtual void append(Item item, Location locationId, int copyNamespaces)
		{
			// Hands the item to the Receiver interface's default append behaviour, with this
			// receiver as the target.
			Receiver.__DefaultMethods.append(this, item, locationId, copyNamespaces);
		}

		public virtual void append(Item item)
		{
			Receiver.__DefaultMethods.append(this, item);
		}

		public virtual bool handlesAppend()
		{
			// Whether appends are handled directly is decided by the interface's default logic for
			// this receiver.
			return Receiver.__DefaultMethods.handlesAppend(this);
		}

		private PipelineConfiguration pipe;

		private string systemId;
	}
}
