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

		// The stylesheet named, or none when no name is given.
		public static global::java.util.List buildStylesheetFileList(net.sf.saxon.Configuration configuration0, string arg1)
		{
			global::java.util.ArrayList list = new global::java.util.ArrayList();
			if (arg1 != null)
			{
				list.add(arg1);
			}
			return list;
		}

		// A name that is a URI of a scheme the resolver reads rather than a file name.
		public static bool isImplicitURI(string arg0)
		{
			return arg0.StartsWith("http:") || arg0.StartsWith("https:") || arg0.StartsWith("file:") || arg0.StartsWith("classpath:");
		}

		// Adds a source for the file, or for each file of the directory, named (read as a URI when
		// useURLs); true when it named a directory.
		public static bool loadDocuments(string arg0, bool arg1, object arg2, bool arg3, global::java.util.ArrayList arrayList4)
		{
			if (!arg1 && System.IO.Directory.Exists(arg0))
			{
				foreach (string file in System.IO.Directory.GetFiles(arg0))
				{
					arrayList4.add(new global::javax.xml.transform.stream.StreamSource(new System.Uri(System.IO.Path.GetFullPath(file)).AbsoluteUri));
				}
				return true;
			}
			arrayList4.add(new global::javax.xml.transform.stream.StreamSource(arg1 ? arg0 : new System.Uri(System.IO.Path.GetFullPath(arg0)).AbsoluteUri));
			return false;
		}

		public static string showExecutionTimeNano(long arg0)
		{
			return (arg0 / 1e6).ToString("0.###", System.Globalization.CultureInfo.InvariantCulture) + "ms";
		}

		// Schema-aware when -sa is on, or validation of the source (-val) is asked for.
		public virtual bool testIfSchemaAware()
		{
			return "on".Equals(getOptionValue("sa")) || getOptionValue("val") != null;
		}
	}
}
