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

		public virtual net.sf.saxon.om.StructuredQName parse(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("QNameParser.parse is not available in the engine stand-in");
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

		private string errorOnBadSyntax;

		public virtual void setErrorOnBadSyntax(string arg0)
		{
			this.errorOnBadSyntax = arg0;
		}

		private string errorOnUnresolvedPrefix;

		public virtual void setErrorOnUnresolvedPrefix(string arg0)
		{
			this.errorOnUnresolvedPrefix = arg0;
		}
	}
}
