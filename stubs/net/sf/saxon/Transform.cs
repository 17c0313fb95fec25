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
	}
}
