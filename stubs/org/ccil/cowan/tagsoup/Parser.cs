// Stand-in for the HTML parser org.ccil.cowan.tagsoup.Parser, which parse-html loads by class
// name: an XMLReader that reads HTML with HtmlAgilityPack and reports it as well-formed XHTML
// (lower-case names in the XHTML namespace, one html root element holding a head and a body).
namespace org.ccil.cowan.tagsoup
{
	using org.xml.sax;
	using HtmlAgilityPack;

	public class Parser : global::java.lang.Object, XMLReader
	{
		private const string XHTML = "http://www.w3.org/1999/xhtml";

		private readonly global::System.Collections.Generic.Dictionary<string, bool> features = new global::System.Collections.Generic.Dictionary<string, bool>();

		private readonly global::System.Collections.Generic.Dictionary<string, object> properties = new global::System.Collections.Generic.Dictionary<string, object>();

		private EntityResolver entityResolver;

		private DTDHandler dtdHandler;

		private ContentHandler contentHandler;

		private ErrorHandler errorHandler;

		public bool getFeature(string name)
		{
			bool value;
			return features.TryGetValue(name, out value) ? value : name == "http://xml.org/sax/features/namespaces";
		}

		/// <summary>
		/// Features are stored but parse ignores them, unlike TagSoup, whose features change what
		/// it reports.
		/// </summary>
		public void setFeature(string name, bool value)
		{
			features[name] = value;
		}

		public object getProperty(string name)
		{
			object value;
			return properties.TryGetValue(name, out value) ? value : null;
		}

		public void setProperty(string name, object value)
		{
			properties[name] = value;
		}

		public void setEntityResolver(EntityResolver resolver)
		{
			entityResolver = resolver;
		}

		public EntityResolver getEntityResolver()
		{
			return entityResolver;
		}

		public void setDTDHandler(DTDHandler handler)
		{
			dtdHandler = handler;
		}

		public DTDHandler getDTDHandler()
		{
			return dtdHandler;
		}

		public void setContentHandler(ContentHandler handler)
		{
			contentHandler = handler;
		}

		public ContentHandler getContentHandler()
		{
			return contentHandler;
		}

		public void setErrorHandler(ErrorHandler handler)
		{
			errorHandler = handler;
		}

		public ErrorHandler getErrorHandler()
		{
			return errorHandler;
		}

		public void parse(string systemId)
		{
			parse(new InputSource(systemId));
		}

		public void parse(InputSource input)
		{
			HtmlDocument doc = new HtmlDocument();
			if (input.getCharacterStream() != null)
			{
				global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder();
				char[] buffer = new char[4096];
				int n;
				while ((n = input.getCharacterStream().read(buffer, 0, buffer.Length)) > 0)
				{
					sb.Append(buffer, 0, n);
				}
				doc.LoadHtml(sb.ToString());
			}
			else if (input.getByteStream() != null)
			{
				global::System.IO.MemoryStream bytes = new global::System.IO.MemoryStream();
				byte[] buffer = new byte[4096];
				int n;
				while ((n = input.getByteStream().read(buffer, 0, buffer.Length)) > 0)
				{
					bytes.Write(buffer, 0, n);
				}
				bytes.Position = 0;
				if (input.getEncoding() != null)
				{
					doc.Load(bytes, global::System.Text.Encoding.GetEncoding(input.getEncoding()));
				}
				else
				{
					doc.Load(bytes, true);
				}
			}
			else if (input.getSystemId() != null)
			{
				global::System.Uri uri = new global::System.Uri(input.getSystemId(), global::System.UriKind.RelativeOrAbsolute);
				if (!uri.IsAbsoluteUri || uri.IsFile)
				{
					doc.Load(uri.IsAbsoluteUri ? uri.LocalPath : input.getSystemId(), true);
				}
				else
				{
					using (global::System.Net.Http.HttpClient client = new global::System.Net.Http.HttpClient())
					{
						doc.Load(client.GetStreamAsync(uri).GetAwaiter().GetResult(), true);
					}
				}
			}
			else
			{
				throw new SAXException("The input source has no content");
			}
			ContentHandler h = contentHandler;
			h.startDocument();
			h.startPrefixMapping("", XHTML);
			global::System.Collections.Generic.List<HtmlNode> top = content(doc.DocumentNode);
			AttributeList htmlAttributes = new AttributeList();
			if (top.Count == 1 && top[0].NodeType == HtmlNodeType.Element && top[0].Name.ToLowerInvariant() == "html")
			{
				htmlAttributes = attributes(top[0]);
				top = content(top[0]);
			}
			// As an HTML parser does, the content goes into one html element holding a head and a
			// body: the head takes the leading head elements, the body the rest.
			h.startElement(XHTML, "html", "html", htmlAttributes);
			int i = 0;
			if (top.Count > 0 && top[0].Name.ToLowerInvariant() == "head")
			{
				element(top[i++]);
			}
			else
			{
				h.startElement(XHTML, "head", "head", new AttributeList());
				while (i < top.Count && headElements.Contains(top[i].Name.ToLowerInvariant()))
				{
					element(top[i++]);
				}
				h.endElement(XHTML, "head", "head");
			}
			if (i == top.Count - 1 && top[i].Name.ToLowerInvariant() == "body")
			{
				element(top[i]);
			}
			else
			{
				h.startElement(XHTML, "body", "body", new AttributeList());
				for (; i < top.Count; i++)
				{
					node(top[i]);
				}
				h.endElement(XHTML, "body", "body");
			}
			h.endElement(XHTML, "html", "html");
			h.endPrefixMapping("");
			h.endDocument();
		}

		private static readonly global::System.Collections.Generic.HashSet<string> headElements = new global::System.Collections.Generic.HashSet<string> { "title", "meta", "link", "style", "script", "base" };

		// The elements and the non-blank text among the children of a node.
		private static global::System.Collections.Generic.List<HtmlNode> content(HtmlNode parent)
		{
			global::System.Collections.Generic.List<HtmlNode> nodes = new global::System.Collections.Generic.List<HtmlNode>();
			foreach (HtmlNode node in parent.ChildNodes)
			{
				if (node.NodeType == HtmlNodeType.Element || (node.NodeType == HtmlNodeType.Text && node.InnerText.Trim().Length > 0))
				{
					nodes.Add(node);
				}
			}
			return nodes;
		}

		private void node(HtmlNode node)
		{
			// Comments and processing instructions are dropped here, while TagSoup reports
			// comments to a lexical handler set as a property.
			switch (node.NodeType)
			{
			case HtmlNodeType.Element:
				element(node);
				break;
			case HtmlNodeType.Text:
				string text = node.ParentNode != null && (node.ParentNode.Name == "script" || node.ParentNode.Name == "style")
					? node.InnerText
					: HtmlEntity.DeEntitize(node.InnerText);
				char[] chars = text.ToCharArray();
				contentHandler.characters(chars, 0, chars.Length);
				break;
			}
		}

		private void element(HtmlNode node)
		{
			string name = node.Name.ToLowerInvariant();
			if (!isName(name))
			{
				// A tag whose name is not an XML name keeps only its content.
				foreach (HtmlNode child in node.ChildNodes)
				{
					this.node(child);
				}
				return;
			}
			contentHandler.startElement(XHTML, name, name, attributes(node));
			foreach (HtmlNode child in node.ChildNodes)
			{
				this.node(child);
			}
			contentHandler.endElement(XHTML, name, name);
		}

		private static AttributeList attributes(HtmlNode node)
		{
			AttributeList atts = new AttributeList();
			foreach (HtmlAttribute a in node.Attributes)
			{
				string an = a.Name.ToLowerInvariant();
				if (isName(an) && atts.getIndex(an) < 0)
				{
					atts.add(an, HtmlEntity.DeEntitize(a.Value ?? an));
				}
			}
			return atts;
		}

		private static bool isName(string name)
		{
			try
			{
				global::System.Xml.XmlConvert.VerifyNCName(name);
				return true;
			}
			catch (global::System.Xml.XmlException)
			{
				return false;
			}
		}

		// Attributes without a namespace, of type CDATA.
		private sealed class AttributeList : global::java.lang.Object, Attributes
		{
			private readonly global::System.Collections.Generic.List<string> names = new global::System.Collections.Generic.List<string>();

			private readonly global::System.Collections.Generic.List<string> values = new global::System.Collections.Generic.List<string>();

			internal void add(string name, string value)
			{
				names.Add(name);
				values.Add(value);
			}

			public int getLength()
			{
				return names.Count;
			}

			public string getURI(int index)
			{
				return index >= 0 && index < names.Count ? "" : null;
			}

			public string getLocalName(int index)
			{
				return index >= 0 && index < names.Count ? names[index] : null;
			}

			public string getQName(int index)
			{
				return getLocalName(index);
			}

			public string getType(int index)
			{
				return index >= 0 && index < names.Count ? "CDATA" : null;
			}

			public string getValue(int index)
			{
				return index >= 0 && index < names.Count ? values[index] : null;
			}

			public int getIndex(string uri, string localName)
			{
				return uri == "" ? names.IndexOf(localName) : -1;
			}

			public int getIndex(string qName)
			{
				return names.IndexOf(qName);
			}

			public string getValue(string uri, string localName)
			{
				return getValue(getIndex(uri, localName));
			}

			public string getValue(string qName)
			{
				return getValue(getIndex(qName));
			}
		}
	}
}
