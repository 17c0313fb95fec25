// Stand-in for the base engine's command-line options: it keeps the recognized option names and
// reads arguments of the form -name:value (or -name for a switch).
namespace net.sf.saxon.trans
{
	public class CommandLineOptions : java.lang.Object
	{
		public const int TYPE_BOOLEAN = 1;

		public const int TYPE_FILENAME = 2;

		private readonly System.Collections.Generic.Dictionary<string, int> recognized = new System.Collections.Generic.Dictionary<string, int>();

		private readonly System.Collections.Generic.Dictionary<string, string> actual = new System.Collections.Generic.Dictionary<string, string>();

		protected internal java.util.HashMap namedOptions = new java.util.HashMap();

		public virtual void addRecognizedOption(string name, int type, string description)
		{
			recognized[name] = type;
		}

		public virtual void setActualOptions(string[] args)
		{
			foreach (string arg in args)
			{
				if (!arg.StartsWith("-") || arg.Length == 1)
				{
					throw new XPathException("Unknown argument " + arg);
				}
				int colon = arg.IndexOf(':');
				string name = colon < 0 ? arg.Substring(1) : arg.Substring(1, colon - 1);
				if (!recognized.ContainsKey(name))
				{
					throw new XPathException("Unknown option -" + name);
				}
				actual[name] = colon < 0 ? "on" : arg.Substring(colon + 1);
			}
		}

		public virtual string getOptionValue(string name)
		{
			if (namedOptions.containsKey(name))
			{
				return (string)namedOptions.get(name);
			}
			return actual.TryGetValue(name, out string value) ? value : null;
		}

		public virtual void applyStaticParams(object arg0)
		{
		}

		public virtual void applyToConfiguration(object arg0)
		{
		}

		public static global::java.util.List buildStylesheetFileList(net.sf.saxon.Configuration configuration0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("CommandLineOptions.buildStylesheetFileList is not available in the engine stand-in");
		}

		public static bool isImplicitURI(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("CommandLineOptions.isImplicitURI is not available in the engine stand-in");
		}

		public static bool loadDocuments(string arg0, bool arg1, object arg2, bool arg3, global::java.util.ArrayList arrayList4)
		{
			throw new net.sf.saxon.trans.XPathException("CommandLineOptions.loadDocuments is not available in the engine stand-in");
		}

		public static object showExecutionTimeNano(long arg0)
		{
			throw new net.sf.saxon.trans.XPathException("CommandLineOptions.showExecutionTimeNano is not available in the engine stand-in");
		}

		public virtual bool testIfSchemaAware()
		{
			throw new net.sf.saxon.trans.XPathException("CommandLineOptions.testIfSchemaAware is not available in the engine stand-in");
		}
	}
}
