// Stand-in for the base engine's StructuredQName: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class StructuredQName : java.lang.Object
	{
		private readonly string prefix = "";

		private readonly string uri = "";

		private readonly string local;

		public override bool equals(object obj)
		{
			return obj is StructuredQName other && other.uri == uri && other.local == local;
		}

		public override int hashCode()
		{
			return uri.GetHashCode() ^ (local ?? "").GetHashCode();
		}

		public override string toString()
		{
			return getDisplayName();
		}

		public StructuredQName()
		{
		}

		public StructuredQName(string arg0, string arg1, string arg2)
		{
			prefix = arg0 ?? "";
			uri = arg1 ?? "";
			local = arg2;
		}

		public static net.sf.saxon.om.StructuredQName fromClarkName(string arg0)
		{
			if (arg0.StartsWith("{"))
			{
				int close = arg0.IndexOf('}');
				return new StructuredQName("", arg0.Substring(1, close - 1), arg0.Substring(close + 1));
			}
			return new StructuredQName("", "", arg0);
		}

		public static net.sf.saxon.om.StructuredQName fromEQName(global::java.lang.CharSequence charSequence0)
		{
			string s = charSequence0.toString();
			if (s.StartsWith("Q{"))
			{
				int close = s.IndexOf('}');
				return new StructuredQName("", s.Substring(2, close - 2), s.Substring(close + 1));
			}
			return new StructuredQName("", "", s);
		}

		/// <summary>
		/// Both overloads always throw here. Saxon parses the lexical QName and resolves its
		/// prefix.
		/// </summary>
		public static net.sf.saxon.om.StructuredQName fromLexicalQName(global::java.lang.CharSequence charSequence0, bool arg1, object arg2, object arg3)
		{
			throw new net.sf.saxon.trans.XPathException("StructuredQName.fromLexicalQName is not available in the engine stand-in");
		}

		public static net.sf.saxon.om.StructuredQName fromLexicalQName(global::java.lang.CharSequence charSequence0, bool arg1, bool arg2, net.sf.saxon.om.NameChecker nameChecker3, object arg4)
		{
			throw new net.sf.saxon.trans.XPathException("StructuredQName.fromLexicalQName is not available in the engine stand-in");
		}

		public virtual string getClarkName()
		{
			return uri.Length == 0 ? local : "{" + uri + "}" + local;
		}

		public virtual string getDisplayName()
		{
			return prefix.Length == 0 ? local : prefix + ":" + local;
		}

		public virtual string getEQName()
		{
			return "Q{" + uri + "}" + local;
		}

		public virtual string getLocalName()
		{
			return local;
		}

		public virtual string getLocalPart()
		{
			return local;
		}

		public virtual string getNamespaceURI()
		{
			return uri;
		}

		public virtual string getPrefix()
		{
			return prefix;
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return this;
		}

		public virtual string getURI()
		{
			return uri;
		}

		public virtual bool hasURI(string arg0)
		{
			return uri == arg0;
		}

		public string ClarkName;
	}
}
