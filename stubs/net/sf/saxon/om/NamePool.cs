// Stand-in for the base engine's NamePool: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class NamePool : java.lang.Object
	{
		public const int FP_MASK = 0xfffff;

		private readonly java.util.ArrayList uris = new java.util.ArrayList();

		private readonly java.util.ArrayList localNames = new java.util.ArrayList();

		private readonly java.util.HashMap fingerprints = new java.util.HashMap();

		// Fingerprints below 1024 are the engine's standard names; names allocated here start at 1024.
		private const int FIRST = 1024;

		private object entry(int code, java.util.ArrayList list)
		{
			int index = (code & FP_MASK) - FIRST;
			if (index < 0)
			{
				StructuredQName standard = StandardNames.getStructuredQName(code);
				return standard == null ? null : list == uris ? standard.getURI() : standard.getLocalPart();
			}
			return index < list.size() ? list.get(index) : null;
		}

		/// <summary>
		/// The prefix is ignored, so the result is a bare fingerprint. In Saxon, allocate returns a
		/// name code that also carries the prefix.
		/// </summary>
		public virtual int allocate(string arg0, string arg1, string arg2)
		{
			return allocateFingerprint(arg1, arg2);
		}

		public virtual int allocateClarkName(string arg0)
		{
			int close = arg0.IndexOf('}');
			return close < 0 ? allocateFingerprint("", arg0) : allocateFingerprint(arg0.Substring(1, close - 1), arg0.Substring(close + 1));
		}

		public virtual int allocateFingerprint(string arg0, string arg1)
		{
			int standard = StandardNames.getFingerprint(arg0, arg1);
			if (standard != -1)
			{
				return standard;
			}
			lock (this)
			{
				string key = "{" + arg0 + "}" + arg1;
				java.lang.Integer fp = (java.lang.Integer)fingerprints.get(key);
				if (fp == null)
				{
					fp = java.lang.Integer.valueOf(FIRST + uris.size());
					uris.add(arg0);
					localNames.add(arg1);
					fingerprints.put(key, fp);
				}
				return fp.intValue();
			}
		}

		public virtual int allocateLexicalQName(global::java.lang.CharSequence charSequence0, bool arg1, net.sf.saxon.@event.StartTagBuffer startTagBufferEE2, net.sf.saxon.om.NameChecker nameChecker3)
		{
			throw new net.sf.saxon.trans.XPathException("NamePool.allocateLexicalQName is not available in the engine stand-in");
		}

		public virtual string getClarkName(int arg0)
		{
			string uri = getURI(arg0);
			return string.IsNullOrEmpty(uri) ? getLocalName(arg0) : "{" + uri + "}" + getLocalName(arg0);
		}

		public virtual string getDisplayName(int arg0)
		{
			return getLocalName(arg0);
		}

		public virtual string getEQName(int arg0)
		{
			return "Q{" + getURI(arg0) + "}" + getLocalName(arg0);
		}

		public virtual int getFingerprint(string arg0, string arg1)
		{
			int standard = StandardNames.getFingerprint(arg0, arg1);
			if (standard != -1)
			{
				return standard;
			}
			java.lang.Integer fp = (java.lang.Integer)fingerprints.get("{" + arg0 + "}" + arg1);
			return fp == null ? -1 : fp.intValue();
		}

		public virtual string getLocalName(int arg0)
		{
			return (string)entry(arg0, localNames);
		}

		public virtual net.sf.saxon.om.NamespaceBinding getNamespaceBinding(int arg0)
		{
			return new NamespaceBinding(getPrefix(arg0), getURI(arg0));
		}

		public virtual string getPrefix(int arg0)
		{
			return "";
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName(int arg0)
		{
			return StandardNames.getStructuredQName(arg0) ?? new StructuredQName("", getURI(arg0), getLocalName(arg0));
		}

		public virtual string getURI(int arg0)
		{
			return (string)entry(arg0, uris);
		}

		public virtual string suggestPrefixForURI(string arg0)
		{
			return null;
		}
	}
}
