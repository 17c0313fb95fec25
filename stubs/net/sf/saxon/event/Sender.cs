// Stand-in for the base engine's Sender: the members that the files call or override.
namespace net.sf.saxon.@event
{
	public class Sender : java.lang.Object
	{
		// A node is copied; a stream source is parsed by System.Xml, a SAX source by its XMLReader, their
		// events passed on as they come, through the parse options' filters.
		public static void send(global::javax.xml.transform.Source source0, object arg1, net.sf.saxon.lib.ParseOptions parseOptions2)
		{
			Receiver @out = (Receiver)arg1;
			// Of the parse options only the space-stripping rule, the filters and the XMLReader
			// are used here; Saxon's Sender also applies validation and the other options.
			net.sf.saxon.om.NamePool pool = @out.getPipelineConfiguration() == null ? null : @out.getPipelineConfiguration().getConfiguration().getNamePool();
			net.sf.saxon.om.SpaceStrippingRule rule = parseOptions2 == null ? null : parseOptions2.getSpaceStrippingRule();
			if (rule != null)
			{
				@out = rule.makeStripper(@out);
			}
			// Each filter factory's filter goes in front, the first added seeing the events first.
			for (int i = parseOptions2 == null ? 0 : parseOptions2.getFilters().size(); i > 0; i--)
			{
				@out = ((FilterFactory)parseOptions2.getFilters().get(i - 1)).makeFilter(@out);
			}
			net.sf.saxon.expr.parser.Location loc = net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
			if (source0 is net.sf.saxon.om.NodeInfo || source0 is net.sf.saxon.om.TreeInfo)
			{
				net.sf.saxon.om.NodeInfo node = source0 as net.sf.saxon.om.NodeInfo ?? ((net.sf.saxon.om.TreeInfo)source0).getRootNode();
				@out.open();
				node.copy(@out, 0, loc);
				@out.close();
				return;
			}
			global::javax.xml.transform.sax.SAXSource sax = source0 as global::javax.xml.transform.sax.SAXSource;
			if (sax != null)
			{
				// Its own XMLReader (or that of the parse options) reports the events; without one the
				// input is parsed as a stream.
				global::org.xml.sax.XMLReader parser = sax.getXMLReader() ?? (parseOptions2 == null ? null : parseOptions2.getXMLReader() as global::org.xml.sax.XMLReader);
				global::org.xml.sax.InputSource input = sax.getInputSource();
				if (parser != null)
				{
					// Only a content handler is set, so comments from a SAX parse are lost here;
					// Saxon's Sender also registers a lexical handler.
					parser.setContentHandler(new ReceivingHandler(@out, pool));
					@out.open();
					try
					{
						if (input == null)
						{
							parser.parse(sax.getSystemId());
						}
						else
						{
							parser.parse(input);
						}
					}
					catch (global::org.xml.sax.SAXException e)
					{
						throw new net.sf.saxon.trans.XPathException(e.Message, e);
					}
					@out.close();
					return;
				}
				source0 = input.getByteStream() != null ? new global::javax.xml.transform.stream.StreamSource(input.getByteStream(), input.getSystemId())
					: input.getCharacterStream() != null ? new global::javax.xml.transform.stream.StreamSource(input.getCharacterStream(), input.getSystemId())
					: new global::javax.xml.transform.stream.StreamSource(input.getSystemId());
			}
			global::javax.xml.transform.stream.StreamSource ss = source0 as global::javax.xml.transform.stream.StreamSource;
			if (ss == null)
			{
				// A source of any other kind throws here; Saxon's Sender also accepts others, such
				// as a DOMSource.
				throw new net.sf.saxon.trans.XPathException("Sender.send of a " + source0.GetType().Name + " is not available in the engine stand-in");
			}
			global::System.Xml.XmlReaderSettings settings = new global::System.Xml.XmlReaderSettings();
			settings.DtdProcessing = global::System.Xml.DtdProcessing.Parse;
			settings.XmlResolver = new global::System.Xml.XmlUrlResolver();
			string systemId = ss.getSystemId();
			global::System.Xml.XmlReader reader;
			if (ss.getInputStream() != null)
			{
				global::System.IO.MemoryStream bytes = new global::System.IO.MemoryStream();
				byte[] buffer = new byte[8192];
				int n;
				while ((n = ss.getInputStream().read(buffer, 0, buffer.Length)) > 0)
				{
					bytes.Write(buffer, 0, n);
				}
				bytes.Position = 0;
				reader = global::System.Xml.XmlReader.Create(bytes, settings, systemId);
			}
			else if (ss.getReader() != null)
			{
				global::System.Text.StringBuilder chars = new global::System.Text.StringBuilder();
				char[] buffer = new char[8192];
				int n;
				while ((n = ss.getReader().read(buffer, 0, buffer.Length)) > 0)
				{
					chars.Append(buffer, 0, n);
				}
				reader = global::System.Xml.XmlReader.Create(new global::System.IO.StringReader(chars.ToString()), settings, systemId);
			}
			else
			{
				// A Java file URI may have one slash after the scheme, which .NET reads as a relative path.
				reader = global::System.Xml.XmlReader.Create(systemId.StartsWith("file:/") && !systemId.StartsWith("file://") ? "file://" + systemId.Substring(5) : systemId, settings);
			}
			try
			{
				@out.open();
				@out.startDocument(0);
				int depth = 0;
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case global::System.Xml.XmlNodeType.Element:
						{
							bool empty = reader.IsEmptyElement;
							// The start tag carries its line and column, for builders that keep them.
							global::System.Xml.IXmlLineInfo lineInfo = reader as global::System.Xml.IXmlLineInfo;
							@out.startElement(name(reader, pool), net.sf.saxon.type.Untyped.getInstance(), lineInfo == null ? loc : new net.sf.saxon.expr.parser.ExplicitLocation(systemId, lineInfo.LineNumber, lineInfo.LinePosition), 0);
							while (reader.MoveToNextAttribute())
							{
								if (reader.NamespaceURI == "http://www.w3.org/2000/xmlns/")
								{
									@out.@namespace(new net.sf.saxon.om.NamespaceBinding(reader.Prefix.Length == 0 ? "" : reader.LocalName, reader.Value), 0);
								}
							}
							reader.MoveToElement();
							while (reader.MoveToNextAttribute())
							{
								if (reader.NamespaceURI != "http://www.w3.org/2000/xmlns/")
								{
									@out.attribute(name(reader, pool), net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, global::java.lang.CharSequence.Cast(reader.Value), loc, 0);
								}
							}
							reader.MoveToElement();
							@out.startContent();
							if (empty)
							{
								@out.endElement();
							}
							else
							{
								depth++;
							}
							break;
						}
						case global::System.Xml.XmlNodeType.EndElement:
							@out.endElement();
							depth--;
							break;
						case global::System.Xml.XmlNodeType.Text:
						case global::System.Xml.XmlNodeType.CDATA:
						case global::System.Xml.XmlNodeType.Whitespace:
						case global::System.Xml.XmlNodeType.SignificantWhitespace:
							// Whitespace outside the document element is not content.
							if (depth > 0)
							{
								@out.characters(global::java.lang.CharSequence.Cast(reader.Value), loc, 0);
							}
							break;
						case global::System.Xml.XmlNodeType.Comment:
							@out.comment(global::java.lang.CharSequence.Cast(reader.Value), loc, 0);
							break;
						case global::System.Xml.XmlNodeType.ProcessingInstruction:
							@out.processingInstruction(reader.Name, global::java.lang.CharSequence.Cast(reader.Value), loc, 0);
							break;
					}
				}
				@out.endDocument();
				@out.close();
			}
			catch (global::System.Xml.XmlException e)
			{
				throw new net.sf.saxon.trans.XPathException(e.Message, e);
			}
			finally
			{
				reader.Dispose();
			}
		}

		private static net.sf.saxon.om.NodeName name(global::System.Xml.XmlReader reader, net.sf.saxon.om.NamePool pool)
		{
			return name(reader.Prefix, reader.NamespaceURI, reader.LocalName, pool);
		}

		private static net.sf.saxon.om.NodeName name(string prefix, string uri, string localName, net.sf.saxon.om.NamePool pool)
		{
			return pool == null ? new net.sf.saxon.om.FingerprintedQName(prefix, uri, localName) : new net.sf.saxon.om.FingerprintedQName(prefix, uri, localName, pool.allocateFingerprint(uri, localName));
		}

		// Passes the events of a SAX parse on to a receiver: the namespaces declared before a start
		// tag go with it, and adjacent character events make one text event.
		private sealed class ReceivingHandler : java.lang.Object, global::org.xml.sax.ContentHandler
		{
			private readonly Receiver @out;

			private readonly net.sf.saxon.om.NamePool pool;

			private readonly global::System.Collections.Generic.List<net.sf.saxon.om.NamespaceBinding> pending = new global::System.Collections.Generic.List<net.sf.saxon.om.NamespaceBinding>();

			private readonly global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();

			private int depth;

			private static readonly net.sf.saxon.expr.parser.Location loc = net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;

			internal ReceivingHandler(Receiver @out, net.sf.saxon.om.NamePool pool)
			{
				this.@out = @out;
				this.pool = pool;
			}

			private void flush()
			{
				// Whitespace outside the document element is not content.
				if (text.Length > 0 && depth > 0)
				{
					@out.characters(global::java.lang.CharSequence.Cast(text.ToString()), loc, 0);
				}
				text.Clear();
			}

			private static string prefixOf(string qName)
			{
				int colon = qName == null ? -1 : qName.IndexOf(':');
				return colon < 0 ? "" : qName.Substring(0, colon);
			}

			public void setDocumentLocator(global::org.xml.sax.Locator locator)
			{
			}

			public void startDocument()
			{
				@out.startDocument(0);
			}

			public void endDocument()
			{
				flush();
				@out.endDocument();
			}

			public void startPrefixMapping(string prefix, string uri)
			{
				pending.Add(new net.sf.saxon.om.NamespaceBinding(prefix, uri));
			}

			public void endPrefixMapping(string prefix)
			{
			}

			public void startElement(string uri, string localName, string qName, global::org.xml.sax.Attributes atts)
			{
				flush();
				string prefix = prefixOf(qName);
				@out.startElement(name(prefix, uri, localName.Length == 0 ? qName : localName, pool), net.sf.saxon.type.Untyped.getInstance(), loc, 0);
				foreach (net.sf.saxon.om.NamespaceBinding binding in pending)
				{
					@out.@namespace(binding, 0);
				}
				pending.Clear();
				for (int i = 0; i < atts.getLength(); i++)
				{
					string attQName = atts.getQName(i);
					if (attQName == "xmlns" || attQName.StartsWith("xmlns:"))
					{
						@out.@namespace(new net.sf.saxon.om.NamespaceBinding(attQName == "xmlns" ? "" : attQName.Substring(6), atts.getValue(i)), 0);
					}
					else
					{
						string attLocal = atts.getLocalName(i);
						@out.attribute(name(prefixOf(attQName), atts.getURI(i) ?? "", string.IsNullOrEmpty(attLocal) ? attQName : attLocal, pool), net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, global::java.lang.CharSequence.Cast(atts.getValue(i)), loc, 0);
					}
				}
				@out.startContent();
				depth++;
			}

			public void endElement(string uri, string localName, string qName)
			{
				flush();
				@out.endElement();
				depth--;
			}

			public void characters(char[] ch, int start, int length)
			{
				text.Append(ch, start, length);
			}

			public void ignorableWhitespace(char[] ch, int start, int length)
			{
				text.Append(ch, start, length);
			}

			public void processingInstruction(string target, string data)
			{
				flush();
				@out.processingInstruction(target, global::java.lang.CharSequence.Cast(data), loc, 0);
			}

			public void skippedEntity(string name)
			{
			}
		}
	}
}
