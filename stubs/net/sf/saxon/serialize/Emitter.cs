// Stand-in for the base engine's Emitter: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	/// <summary>
	/// Saxon's Emitter is abstract. Here the event methods have empty bodies and discard their
	/// input.
	/// </summary>
	public class Emitter : net.sf.saxon.@event.SequenceReceiver
	{
		public global::java.io.OutputStream outputStream;

		public global::javax.xml.transform.stream.StreamResult streamResult;

		protected internal global::java.util.Properties outputProperties;

		protected internal global::java.io.Writer writer;

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public override void close()
		{
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public override void endDocument()
		{
		}

		public override void endElement()
		{
		}

		public virtual void setOutputProperties(global::java.util.Properties details)
		{
			outputProperties = details;
		}

		public virtual global::java.util.Properties getOutputProperties()
		{
			return outputProperties;
		}

		public virtual global::java.io.OutputStream getOutputStream()
		{
			return outputStream;
		}

		public override net.sf.saxon.@event.PipelineConfiguration getPipelineConfiguration()
		{
			return pipelineConfiguration;
		}

		public virtual global::java.io.OutputStream makeOutputStream()
		{
			if (outputStream == null && streamResult != null)
			{
				outputStream = streamResult.getOutputStream();
				if (outputStream == null && streamResult.getSystemId() != null)
				{
					// A Java file URI may have one slash after the scheme, which .NET does not parse.
					string id = streamResult.getSystemId();
					outputStream = new global::java.io.FileOutputStream(id.StartsWith("file:") ? new global::System.Uri(id.StartsWith("file://") ? id : "file://" + id.Substring(5)).LocalPath : id);
				}
			}
			return outputStream;
		}

		/// <summary>
		/// This builds no writer, so the writer stays as it was set. Saxon builds one from the
		/// output stream and encoding.
		/// </summary>
		public virtual void makeWriter()
		{
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
		}

		public override void open()
		{
		}

		public override void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
		}

		public virtual void setOutputStream(global::java.io.OutputStream outputStream0)
		{
			outputStream = outputStream0;
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public override void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration config)
		{
			this.pipelineConfiguration = config;
		}

		public virtual void setStreamResult(object arg0)
		{
			setStreamResult((global::javax.xml.transform.stream.StreamResult)arg0);
		}

		public override void startContent()
		{
		}

		public override void startDocument(int properties)
		{
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
		}

		public override bool usesTypeAnnotations()
		{
			throw new net.sf.saxon.trans.XPathException("Emitter.usesTypeAnnotations is not available in the engine stand-in");
		}

		public virtual bool usesWriter()
		{
			return true;
		}

		public virtual void setStreamResult(global::javax.xml.transform.stream.StreamResult result)
		{
			streamResult = result;
		}
	}
}
