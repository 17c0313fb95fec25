// Stand-in for the base engine's XMLEmitter: writes the events that reach it as XML.
namespace net.sf.saxon.serialize
{
	public class XMLEmitter : net.sf.saxon.serialize.Emitter
	{
		// The events are written as text into a buffer, which goes to the result at close. A start tag
		// stays open until content or the end of its element comes, so that an empty element ends as one tag.
		protected internal readonly global::java.io.StringWriter buffer = new global::java.io.StringWriter();

		private readonly global::System.Collections.Generic.Stack<string> elements = new global::System.Collections.Generic.Stack<string>();

		private bool startTagOpen;

		private void closeStartTag()
		{
			if (startTagOpen)
			{
				buffer.write(">");
				startTagOpen = false;
			}
		}

		public override void startElement(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			closeStartTag();
			elements.Push(nameCode.getDisplayName());
			buffer.write("<" + nameCode.getDisplayName());
			startTagOpen = true;
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			global::java.util.Iterator bindings = namespaceBindings.iterator();
			while (bindings.hasNext())
			{
				net.sf.saxon.om.NamespaceBinding binding = (net.sf.saxon.om.NamespaceBinding)bindings.next();
				writeAttribute(string.IsNullOrEmpty(binding.getPrefix()) ? "xmlns" : "xmlns:" + binding.getPrefix(), global::java.lang.CharSequence.Cast(binding.getURI()));
			}
		}

		public override void attribute(net.sf.saxon.om.NodeName nameCode, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			writeAttribute(nameCode.getDisplayName(), value);
		}

		private void writeAttribute(string name, global::java.lang.CharSequence value)
		{
			buffer.write(" " + name + "=\"");
			writeEscape(value, true);
			buffer.write("\"");
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			closeStartTag();
			writeEscape(chars, false);
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			closeStartTag();
			buffer.write("<!--" + content.toString() + "-->");
		}

		public override void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location locationId, int properties)
		{
			closeStartTag();
			buffer.write("<?" + name + (data.length() == 0 ? "" : " " + data.toString()) + "?>");
		}

		public override void endElement()
		{
			string name = elements.Pop();
			buffer.write(startTagOpen ? emptyElementTagCloser(name) : "</" + name + ">");
			startTagOpen = false;
		}

		// How an element without content ends.
		protected internal virtual string emptyElementTagCloser(string name)
		{
			return "/>";
		}

		// What goes before the content: the XML declaration unless omit-xml-declaration is yes.
		protected internal virtual string declaration()
		{
			return outputProperties != null && outputProperties.getProperty("omit-xml-declaration") == "yes" ? "" : "<?xml version=\"1.0\" encoding=\"UTF-8\"?>";
		}

		public override void close()
		{
			string text = declaration() + buffer.toString();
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

		// Markup characters are escaped (in an attribute also quotes and the whitespace that a parser
		// would normalize); with escapeNonAscii, characters above ASCII go through the character-reference
		// generator. A zero character switches escaping off, and the next one on again.
		protected internal virtual void writeEscape(global::java.lang.CharSequence chars, bool inAttribute)
		{
			string text = chars.toString();
			bool escaping = true;
			for (int i = 0; i < text.Length; i++)
			{
				char c = text[i];
				if (c == '\0')
				{
					escaping = !escaping;
				}
				else if (!escaping)
				{
					buffer.write(c);
				}
				else if (c == '<' || c == '>' || c == '&' || (inAttribute && c == '"'))
				{
					buffer.write(c == '<' ? "&lt;" : c == '>' ? "&gt;" : c == '&' ? "&amp;" : "&quot;");
				}
				else if (c == '\r' || (inAttribute && (c == '\n' || c == '\t')))
				{
					buffer.write("&#x" + ((int)c).ToString("X") + ";");
				}
				else if (c > 127 && escapeNonAscii != null && escapeNonAscii.booleanValue())
				{
					int code = char.IsSurrogatePair(text, i) ? char.ConvertToUtf32(text[i], text[++i]) : c;
					((CharacterReferenceGenerator)(characterReferenceGenerator ?? HexCharacterReferenceGenerator.instance)).outputCharacterReference(code, buffer);
				}
				else
				{
					buffer.write(c);
				}
			}
		}
	}
}
