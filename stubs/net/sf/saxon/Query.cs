// Stand-in for the base engine's command-line Query: -s: source, -q: query file, -qs: query text,
// -o: output (else standard output). The engine's own XQuery compiler is not rebuilt: the query
// goes to the XPath2 package, which evaluates XPath 2.0.
using System.Xml;
using System.Xml.XPath;
using Wmhelp.XPath2;
using net.sf.saxon.trans;
using XPathException = net.sf.saxon.trans.XPathException;

namespace net.sf.saxon
{
	public class Query : java.lang.Object
	{
		private Configuration config;

		public virtual Configuration getConfiguration()
		{
			return config;
		}

		public virtual void setPermittedOptions(CommandLineOptions options)
		{
			options.addRecognizedOption("s", CommandLineOptions.TYPE_FILENAME, "Source document");
			options.addRecognizedOption("q", CommandLineOptions.TYPE_FILENAME, "Query file");
			options.addRecognizedOption("qs", 0, "Query text");
			options.addRecognizedOption("o", CommandLineOptions.TYPE_FILENAME, "Output file");
		}

		public virtual void doQuery(string[] args, string command)
		{
			CommandLineOptions options = new CommandLineOptions();
			setPermittedOptions(options);
			try
			{
				options.setActualOptions(args);
			}
			catch (XPathException e)
			{
				CommandLineHelper.quit(e.getMessage() + "; usage: " + command + " [-s:source] (-q:queryfile | -qs:querytext) [-o:output]", 2);
			}
			string source = options.getOptionValue("s");
			string queryFile = options.getOptionValue("q");
			string queryText = options.getOptionValue("qs");
			if (source != null)
			{
				CommandLineHelper.requireFile("Source", source);
			}
			if (queryText == null)
			{
				CommandLineHelper.requireFile("Query", queryFile);
				queryText = System.IO.File.ReadAllText(queryFile);
			}
			config = CommandLineHelper.makeConfiguration();
			// With no -s, the context item here is an empty document. The engine leaves the
			// context item absent, so a query that uses it fails there.
			XPathNavigator context = source == null ? new XmlDocument().CreateNavigator() : new XPathDocument(source).CreateNavigator();
			object result = null;
			try
			{
				result = context.XPath2Evaluate(queryText);
			}
			catch (System.Exception e)
			{
				CommandLineHelper.quit("Query failed: " + CommandLineHelper.oneLine(e), 2);
			}
			System.Text.StringBuilder text = new System.Text.StringBuilder();
			bool lastAtomic = false;
			foreach (object item in result is XPath2NodeIterator items ? (System.Collections.IEnumerable)items : new[] { result })
			{
				bool atomic = !(item is XPathNavigator);
				if (atomic && lastAtomic)
				{
					text.Append(' ');
				}
				text.Append(atomic ? System.Convert.ToString(item is XPathItem value ? value.Value : item, System.Globalization.CultureInfo.InvariantCulture) : ((XPathNavigator)item).OuterXml);
				lastAtomic = atomic;
			}
			using (System.IO.StreamWriter writer = new System.IO.StreamWriter(CommandLineHelper.openOutput(options.getOptionValue("o"))))
			{
				writer.WriteLine(text.ToString());
			}
		}

		public static void createFileIfNecessary(global::java.io.File file0)
		{
		}
	}
}
