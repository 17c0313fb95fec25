// Stand-in for the base engine's QNameParser: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class QNameParser : java.lang.Object
	{
		public QNameParser()
		{
		}

		public QNameParser(object arg0)
		{
			this.resolver = arg0;
		}

		private object resolver;

		// A lexical QName (or, when accepted, an EQName Q{uri}local), its prefix resolved by the
		// resolver; an unprefixed name takes the default namespace.
		public virtual net.sf.saxon.om.StructuredQName parse(global::java.lang.CharSequence charSequence0)
		{
			string lexical = net.sf.saxon.value.Whitespace.trim(charSequence0);
			if (acceptEQName && lexical.StartsWith("Q{"))
			{
				int close = lexical.IndexOf('}');
				string localName = close < 0 ? "" : lexical.Substring(close + 1);
				if (!NameChecker.isValidNCName(global::java.lang.CharSequence.Cast(localName)))
				{
					throw new net.sf.saxon.trans.XPathException("Invalid EQName " + lexical, errorOnBadSyntax);
				}
				return new StructuredQName("", lexical.Substring(2, close - 2), localName);
			}
			string[] parts;
			try
			{
				parts = NameChecker.getQNameParts(global::java.lang.CharSequence.Cast(lexical));
			}
			catch (QNameException e)
			{
				throw new net.sf.saxon.trans.XPathException(e.getMessage(), errorOnBadSyntax);
			}
			if (parts[0].Length == 0)
			{
				return new StructuredQName("", defaultNamespace ?? "", parts[1]);
			}
			string uri = resolver == null ? null : ((NamespaceResolver)resolver).getURIForPrefix(parts[0], false);
			if (uri == null)
			{
				throw new net.sf.saxon.trans.XPathException("Namespace prefix '" + parts[0] + "' has not been declared", errorOnUnresolvedPrefix);
			}
			return new StructuredQName(parts[0], uri, parts[1]);
		}

		private bool acceptEQName;

		public virtual void setAcceptEQName(bool arg0)
		{
			this.acceptEQName = arg0;
		}

		private string defaultNamespace;

		public virtual void setDefaultNamespace(string arg0)
		{
			this.defaultNamespace = arg0;
		}

		private string errorOnBadSyntax = "XPST0003";

		public virtual void setErrorOnBadSyntax(string arg0)
		{
			this.errorOnBadSyntax = arg0;
		}

		private string errorOnUnresolvedPrefix = "XPST0081";

		public virtual void setErrorOnUnresolvedPrefix(string arg0)
		{
			this.errorOnUnresolvedPrefix = arg0;
		}
	}
}
