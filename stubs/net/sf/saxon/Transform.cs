// Stand-in for the base engine's command-line Transform: -s: source, -xsl: stylesheet, -o: output
// (else standard output). The engine's own XSLT compiler is not rebuilt: the stylesheet goes to
// System.Xml.Xsl, which runs XSLT 1.0.
using System.Xml;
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
				XmlWriterSettings settings = transformer.OutputSettings.Clone();
				settings.Encoding = new System.Text.UTF8Encoding(false);
				using (System.IO.Stream stream = CommandLineHelper.openOutput(output))
				using (XmlWriter writer = XmlWriter.Create(stream, settings))
				{
					transformer.Transform(source, writer);
				}
			}
			catch (System.Exception e)
			{
				quit("Transformation failed: " + CommandLineHelper.oneLine(e), 2);
			}
		}

		protected internal virtual void quit(string message, int code)
		{
			CommandLineHelper.quit(message, code);
		}

		public bool allowExit;

		public net.sf.saxon.s9api.XsltCompiler compiler;

		public net.sf.saxon.s9api.Processor processor;

		public int repeat;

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

		public virtual global::java.util.List preprocess(global::java.util.ArrayList arrayList0)
		{
			throw new net.sf.saxon.trans.XPathException("Transform.preprocess is not available in the engine stand-in");
		}

		public virtual void processFile(global::javax.xml.transform.Source source0, net.sf.saxon.s9api.XsltExecutable xsltExecutable1, global::java.io.File file2, net.sf.saxon.trans.CommandLineOptions commandLineOptions3, net.sf.saxon.lib.StandardLogger standardLogger4)
		{
		}

		public virtual void setFactoryConfiguration(object arg0, object arg1)
		{
		}
	}
}
