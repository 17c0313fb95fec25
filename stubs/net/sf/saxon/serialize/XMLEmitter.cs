// Stand-in for the base engine's XMLEmitter: writes the events that reach it as XML, in the output encoding.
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

		// What goes before the next attribute instead of a space: set by an indenter that breaks a long
		// start tag, as a new line indented by so many spaces.
		private int indentForNextAttribute = -1;

		public virtual void setIndentForNextAttribute(int indent)
		{
			indentForNextAttribute = indent;
		}

		private void writeAttribute(string name, global::java.lang.CharSequence value)
		{
			buffer.write((indentForNextAttribute < 0 ? " " : "\n" + new string(' ', indentForNextAttribute)) + name + "=\"");
			indentForNextAttribute = -1;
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

		// What goes before the content: the XML declaration, naming the output encoding, unless
		// omit-xml-declaration is yes.
		protected internal virtual string declaration()
		{
			return outputProperties != null && outputProperties.getProperty("omit-xml-declaration") == "yes" ? "" : "<?xml version=\"1.0\" encoding=\"" + getEncodingName() + "\"?>";
		}

		// The encoding property, UTF-8 when none is given.
		protected internal virtual string getEncodingName()
		{
			return outputProperties == null ? "UTF-8" : outputProperties.getProperty("encoding", "UTF-8");
		}

		private global::System.Text.Encoding encoding;

		// The output encoding, refusing a character that it cannot hold.
		private global::System.Text.Encoding getOutputEncoding()
		{
			return encoding ??= global::System.Text.Encoding.GetEncoding(getEncodingName(), global::System.Text.EncoderFallback.ExceptionFallback, global::System.Text.DecoderFallback.ExceptionFallback);
		}

		private bool canEncode(string character)
		{
			try
			{
				getOutputEncoding().GetByteCount(character);
				return true;
			}
			catch (global::System.Text.EncoderFallbackException)
			{
				return false;
			}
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
			stream.write(getOutputEncoding().GetBytes(text));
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
		// generator, as does a character that the output encoding cannot hold. A zero character switches
		// escaping off, and the next one on again.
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
				else if (c > 127 && ((escapeNonAscii != null && escapeNonAscii.booleanValue()) || !canEncode(text.Substring(i, char.IsSurrogatePair(text, i) ? 2 : 1))))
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
