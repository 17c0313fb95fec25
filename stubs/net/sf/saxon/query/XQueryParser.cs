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

		protected internal virtual global::net.sf.saxon.expr.Expression parseNamedFunctionReference()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseNamedFunctionReference is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.type.ItemType parseFunctionItemType()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseFunctionItemType is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression parseFunctionArgument()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseFunctionArgument is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression createDynamicCurriedFunction(global::net.sf.saxon.expr.Expression functionItem, global::java.util.ArrayList args, global::net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.createDynamicCurriedFunction is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression parseInlineFunction(global::java.util.List annotations)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseInlineFunction is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression makeCurriedFunction(int offset, global::net.sf.saxon.om.StructuredQName name, global::net.sf.saxon.expr.Expression[] args, global::net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.makeCurriedFunction is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.LocalBinding findRangeVariable(global::net.sf.saxon.om.StructuredQName qName)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.findRangeVariable is not available in the engine stand-in");
		}

		protected internal virtual void parseRevalidationDeclaration()
		{
		}

		protected internal virtual void parseUpdatingFunctionDeclaration()
		{
		}

		public bool allowXPath30Syntax;

		public bool allowXPath31Syntax;

		public net.sf.saxon.expr.StaticContext env;

		public string queryVersion;

		public net.sf.saxon.expr.parser.Tokenizer t;

		public object XQUERY30;

		public object XQUERY31;

		public virtual void checkHofFeature()
		{
		}

		public virtual void checkLanguageVersion30()
		{
		}

		public virtual void checkStreamability(net.sf.saxon.expr.Expression exp, net.sf.saxon.expr.parser.ContextItemStaticInfo contextInfo)
		{
		}

		public virtual void expect(int arg0)
		{
		}

		public virtual net.sf.saxon.query.QueryModule getStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.getStaticContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Tokenizer getTokenizer()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.getTokenizer is not available in the engine stand-in");
		}

		public virtual void grumble(string arg0, string arg1)
		{
		}

		public virtual void grumble(string arg0)
		{
		}

		public virtual net.sf.saxon.om.StructuredQName makeStructuredQName(object arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.makeStructuredQName is not available in the engine stand-in");
		}

		public virtual void nextToken()
		{
		}

		public virtual net.sf.saxon.expr.Expression parseExprSingle()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseExprSingle is not available in the engine stand-in");
		}

		public virtual void parseFunctionDeclaration(global::java.util.ArrayList arrayList0)
		{
		}

		public virtual net.sf.saxon.type.ItemType parseItemType()
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.parseItemType is not available in the engine stand-in");
		}

		public virtual void parseLibraryModule(string arg0, net.sf.saxon.query.QueryModule queryModule1)
		{
		}

		private object codeInjector;

		public virtual void setCodeInjector(object arg0)
		{
			this.codeInjector = arg0;
		}

		public virtual void setLanguage(int arg0, int arg1)
		{
		}

		public virtual void setLocation(net.sf.saxon.expr.Expression expression0, object arg1)
		{
		}

		private net.sf.saxon.expr.parser.ParserExtension parserExtension;

		public virtual void setParserExtension(net.sf.saxon.expr.parser.ParserExtension xQueryParserExtensionPE0)
		{
			this.parserExtension = xQueryParserExtensionPE0;
		}

		public static net.sf.saxon.expr.Expression stringify(net.sf.saxon.expr.Expression expression0, bool arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("XQueryParser.stringify is not available in the engine stand-in");
		}
	}
}
