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
			return actual.TryGetValue(name, out string value) ? value : null;
		}
	}
}
