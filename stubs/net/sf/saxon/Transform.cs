// Stand-in for the base engine's command-line Transform: -s: source, -xsl: stylesheet, -o: output
// (else standard output). The engine's own XSLT compiler is not rebuilt: the stylesheet goes to
// System.Xml.Xsl, which runs XSLT 1.0; its result is written through the configuration's serializer.
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using System.Xml.Xsl;
using net.sf.saxon.trans;

namespace net.sf.saxon
{
	public class Transform : java.lang.Object
	{
		private Configuration config;

		public virtual Configuration getConfiguration()
		{
			return config;
		}

		public virtual void setPermittedOptions(CommandLineOptions options)
		{
			options.addRecognizedOption("s", CommandLineOptions.TYPE_FILENAME, "Source document");
			options.addRecognizedOption("xsl", CommandLineOptions.TYPE_FILENAME, "Stylesheet");
			options.addRecognizedOption("o", CommandLineOptions.TYPE_FILENAME, "Output file");
		}

		public virtual void doTransform(string[] args, string command)
		{
			CommandLineOptions options = new CommandLineOptions();
			setPermittedOptions(options);
			try
			{
				options.setActualOptions(args);
			}
			catch (XPathException e)
			{
				quit(e.getMessage() + "; usage: " + command + " -s:source -xsl:stylesheet [-o:output]", 2);
			}
			string source = options.getOptionValue("s");
			string xsl = options.getOptionValue("xsl");
			string output = options.getOptionValue("o");
			CommandLineHelper.requireFile("Source", source);
			CommandLineHelper.requireFile("Stylesheet", xsl);
			config = CommandLineHelper.makeConfiguration();
			XslCompiledTransform transformer = new XslCompiledTransform();
			try
			{
				transformer.Load(xsl, XsltSettings.Default, new XmlUrlResolver());
			}
			catch (System.Exception e)
			{
				quit("Failed to compile stylesheet: " + CommandLineHelper.oneLine(e), 2);
			}
			try
			{
				// The result tree: System.Xml.Xsl writes into a holder element, whose content becomes a
				// tiny tree that is sent into the receiver the configuration's serializer factory builds
				// for the stylesheet's output properties.
				net.sf.saxon.lib.SerializerFactory factory = config.getSerializerFactory();
				global::java.util.Properties properties = outputProperties(xsl, factory);
				XElement holder = new XElement("result");
				using (XmlWriter writer = holder.CreateWriter())
				{
					transformer.Transform(source, writer);
				}
				// With no method given, a result whose first element is html takes the html method.
				XElement first = holder.Elements().FirstOrDefault();
				// Text ahead of the first element is not checked here. In the engine,
				// non-whitespace text before that element keeps the xml method.
				if (properties.getProperty("method") == null && first != null && first.Name.NamespaceName.Length == 0 && first.Name.LocalName.ToLowerInvariant() == "html")
				{
					properties.setProperty("method", "html");
				}
				net.sf.saxon.tree.tiny.TinyBuilder builder = new net.sf.saxon.tree.tiny.TinyBuilder(config.makePipelineConfiguration());
				builder.open();
				builder.startDocument(0);
				foreach (XNode node in holder.Nodes())
				{
					build(node, builder);
				}
				builder.endDocument();
				builder.close();
				using (System.IO.Stream stream = CommandLineHelper.openOutput(output))
				{
					global::javax.xml.transform.stream.StreamResult result = new global::javax.xml.transform.stream.StreamResult(global::java.io.OutputStream.wrap(stream));
					net.sf.saxon.@event.Sender.send(builder.getCurrentRoot(), factory.getReceiver(result, new net.sf.saxon.serialize.SerializationProperties(properties), config.makePipelineConfiguration()), null);
				}
			}
			catch (System.Exception e)
			{
				quit("Transformation failed: " + CommandLineHelper.oneLine(e), 2);
			}
		}

		// The attributes of the stylesheet's xsl:output elements, those of other namespaces under their
		// {uri}local names, each as the factory's checkOutputProperty lets it through; a prefixed
		// method is expanded the same way.
		private static global::java.util.Properties outputProperties(string xsl, net.sf.saxon.lib.SerializerFactory factory)
		{
			global::java.util.Properties properties = new global::java.util.Properties();
			// Only the principal module's xsl:output elements are read here. The engine also
			// merges those of included and imported modules.
			foreach (XElement output in XDocument.Load(xsl).Root.Elements(XName.Get("output", "http://www.w3.org/1999/XSL/Transform")))
			{
				foreach (XAttribute attribute in output.Attributes().Where(a => !a.IsNamespaceDeclaration))
				{
					string key = attribute.Name.NamespaceName.Length == 0 ? attribute.Name.LocalName : "{" + attribute.Name.NamespaceName + "}" + attribute.Name.LocalName;
					string value = attribute.Value.Trim();
					if (key == "method" && value.Contains(':'))
					{
						value = "{" + output.GetNamespaceOfPrefix(value.Substring(0, value.IndexOf(':'))).NamespaceName + "}" + value.Substring(value.IndexOf(':') + 1);
					}
					value = factory.checkOutputProperty(key, value);
					if (value != null)
					{
						properties.setProperty(key, value);
					}
				}
			}
			return properties;
		}

		// Builds a node of the result into the tree, with its namespaces, attributes and children.
		private static void build(XNode node, net.sf.saxon.@event.Receiver builder)
		{
			net.sf.saxon.expr.parser.Location loc = net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
			if (node is XElement element)
			{
				builder.startElement(name(element.GetPrefixOfNamespace(element.Name.Namespace), element.Name), net.sf.saxon.type.Untyped.getInstance(), loc, 0);
				foreach (XAttribute attribute in element.Attributes().Where(a => a.IsNamespaceDeclaration))
				{
					builder.@namespace(new net.sf.saxon.om.NamespaceBinding(attribute.Name.Namespace == XNamespace.None ? "" : attribute.Name.LocalName, attribute.Value), 0);
				}
				foreach (XAttribute attribute in element.Attributes().Where(a => !a.IsNamespaceDeclaration))
				{
					builder.attribute(name(attribute.Name.Namespace == XNamespace.None ? "" : element.GetPrefixOfNamespace(attribute.Name.Namespace), attribute.Name), net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC, global::java.lang.CharSequence.Cast(attribute.Value), loc, 0);
				}
				builder.startContent();
				foreach (XNode child in element.Nodes())
				{
					build(child, builder);
				}
				builder.endElement();
			}
			else if (node is XText text)
			{
				builder.characters(global::java.lang.CharSequence.Cast(text.Value), loc, 0);
			}
			else if (node is XComment comment)
			{
				builder.comment(global::java.lang.CharSequence.Cast(comment.Value), loc, 0);
			}
			else if (node is XProcessingInstruction pi)
			{
				builder.processingInstruction(pi.Target, global::java.lang.CharSequence.Cast(pi.Data), loc, 0);
			}
		}

		private static net.sf.saxon.om.NodeName name(string prefix, XName name)
		{
			return new net.sf.saxon.om.FingerprintedQName(prefix ?? "", name.NamespaceName, name.LocalName);
		}

		protected internal virtual void quit(string message, int code)
		{
			CommandLineHelper.quit(message, code);
		}

		public bool allowExit;

		public net.sf.saxon.s9api.XsltCompiler compiler;

		public net.sf.saxon.s9api.Processor processor;

		public int repeat = 1;

		public bool schemaAware;

		public bool showTime;

		public object sourceParserName;

		public bool useURLs;

		public virtual void applyLocalOptions(net.sf.saxon.trans.CommandLineOptions commandLineOptions0, net.sf.saxon.Configuration configuration1)
		{
		}

		public virtual void badUsage(string message)
		{
			quit(message, 2);
		}

		public virtual void initializeConfiguration(net.sf.saxon.Configuration configuration0)
		{
		}

		public virtual long now()
		{
			return java.lang.System.nanoTime();
		}

		// The sources as given.
		public virtual global::java.util.List preprocess(global::java.util.ArrayList arrayList0)
		{
			return arrayList0;
		}

		/// <summary>
		/// An empty body: nothing is transformed or written, unlike the engine, which runs the
		/// executable on the source into the file.
		/// </summary>
		public virtual void processFile(global::javax.xml.transform.Source source0, net.sf.saxon.s9api.XsltExecutable xsltExecutable1, global::java.io.File file2, net.sf.saxon.trans.CommandLineOptions commandLineOptions3, net.sf.saxon.lib.StandardLogger standardLogger4)
		{
		}

		public virtual void setFactoryConfiguration(object arg0, object arg1)
		{
		}
	}
}
