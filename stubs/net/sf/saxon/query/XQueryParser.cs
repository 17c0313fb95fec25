// Stand-in for the base engine's XQueryParser: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class XQueryParser : net.sf.saxon.expr.parser.XPathParser
	{
		public virtual global::net.sf.saxon.query.XQueryParser newParser()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.newParser is not available in the engine stand-in");
		}

		public virtual int getPermittedFunctions()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.getPermittedFunctions is not available in the engine stand-in");
		}

		protected internal virtual bool isReservedInQuery(string uri)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.isReservedInQuery is not available in the engine stand-in");
		}

		protected internal virtual void parseRevalidationDeclaration()
		{
		}

		protected internal virtual void parseUpdatingFunctionDeclaration()
		{
		}

		public bool allowXPath31Syntax;

		public string queryVersion;

		public object XQUERY30;

		public object XQUERY31;

		public virtual void checkStreamability(net.sf.saxon.expr.Expression exp, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
		{
		}

		public virtual net.sf.saxon.query.QueryModule getStaticContext()
		{
			return (net.sf.saxon.query.QueryModule)base.getStaticContext();
		}

		public virtual net.sf.saxon.om.StructuredQName makeStructuredQName(object arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.makeStructuredQName is not available in the engine stand-in");
		}

		public virtual void parseFunctionDeclaration(global::java.util.ArrayList arrayList0)
		{
		}

		public virtual net.sf.saxon.type.ItemType parseItemType()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseItemType is not available in the engine stand-in");
		}

		/// <summary>
		/// This parses nothing and leaves the module untouched, unlike Saxon, which parses the
		/// library text into it.
		/// </summary>
		public virtual void parseLibraryModule(string arg0, net.sf.saxon.query.QueryModule queryModule1)
		{
		}

		public virtual void setCodeInjector(object arg0)
		{
			base.setCodeInjector((net.sf.saxon.expr.parser.CodeInjector)arg0);
		}

		public virtual void setLocation(net.sf.saxon.expr.Expression expression0, object arg1)
		{
		}

		public static net.sf.saxon.expr.Expression stringify(net.sf.saxon.expr.Expression expression0, bool arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.stringify is not available in the engine stand-in");
		}
	}
}
