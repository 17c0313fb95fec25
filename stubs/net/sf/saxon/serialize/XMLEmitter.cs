// Stand-in for the base engine's XMLEmitter: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public class XMLEmitter : net.sf.saxon.serialize.Emitter
	{
		// The events are written by a System.Xml writer into a buffer, which goes to the result at close.
		private global::System.Text.StringBuilder buffer;

		private global::System.Xml.XmlWriter xml;

		private global::System.Xml.XmlWriter output()
		{
			if (xml == null)
			{
				global::System.Xml.XmlWriterSettings settings = new global::System.Xml.XmlWriterSettings();
				settings.ConformanceLevel = global::System.Xml.ConformanceLevel.Fragment;
				settings.Indent = outputProperties != null && outputProperties.getProperty("indent") == "yes";
				buffer = new global::System.Text.StringBuilder();
				xml = global::System.Xml.XmlWriter.Create(buffer, settings);
			}
			return xml;
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			output().WriteStartElement(nameCode.getPrefix() ?? "", nameCode.getLocalPart(), nameCode.getURI() ?? "");
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			global::java.util.Iterator bindings = namespaceBindings.iterator();
			while (bindings.hasNext())
			{
				net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)bindings.next();
				if (string.IsNullOrEmpty(binding.getPrefix()))
				{
					output().WriteAttributeString("xmlns", "http://www.w3.org/2000/xmlns/", binding.getURI());
				}
				else
				{
					output().WriteAttributeString("xmlns", binding.getPrefix(), "http://www.w3.org/2000/xmlns/", binding.getURI());
				}
			}
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			output().WriteAttributeString(nameCode.getPrefix() ?? "", nameCode.getLocalPart(), nameCode.getURI() ?? "", value.toString());
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			output().WriteString(chars.toString());
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			output().WriteComment(content.toString());
		}

		public override void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			output().WriteProcessingInstruction(name, data.toString());
		}

		public override void endElement()
		{
			output().WriteEndElement();
		}

		public override void close()
		{
			output().Flush();
			string text = buffer.ToString();
			if (outputProperties == null || outputProperties.getProperty("omit-xml-declaration") != "yes")
			{
				text = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>" + text;
			}
			global::java.io.Writer target = writer ?? (streamResult == null ? null : streamResult.getWriter());
			if (target != null)
			{
				target.write(text);
				target.flush();
				return;
			}
			bool opened = outputStream == null && (streamResult == null || streamResult.getOutputStream() == null);
			global::java.io.OutputStream stream = makeOutputStream();
			stream.write(new global::System.Text.UTF8Encoding(false).GetBytes(text));
			stream.flush();
			if (opened)
			{
				stream.close();
			}
		}

		private object characterReferenceGenerator;

		public virtual void setCharacterReferenceGenerator(object arg0)
		{
			this.characterReferenceGenerator = arg0;
		}

		private global::java.lang.Boolean escapeNonAscii;

		public virtual void setEscapeNonAscii(global::java.lang.Boolean boolean0)
		{
			this.escapeNonAscii = boolean0;
		}

		protected internal virtual void writeEscape(global::java.lang.CharSequence chars, bool inAttribute)
		{
		}
	}
}
