// Stand-in for the base engine's PrefixPool: numbers namespace prefixes, "" being 0.
namespace net.sf.saxon.om
{
	public class PrefixPool : java.lang.Object
	{
		private readonly java.util.ArrayList prefixes = new java.util.ArrayList();

		public PrefixPool()
		{
			prefixes.add("");
		}

		public virtual int obtainPrefixCode(string prefix)
		{
			int code = prefixes.indexOf(prefix);
			if (code < 0)
			{
				code = prefixes.size();
				prefixes.add(prefix);
			}
			return code;
		}

		public virtual string getPrefix(int code)
		{
			return code < prefixes.size() ? (string)prefixes.get(code) : null;
		}
	}
}
