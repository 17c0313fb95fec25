// Stand-in for the base engine's QueryParser: the members that the files call or override.
namespace net.sf.saxon.query
{
	/// <summary>
	/// The empty parse methods here read no tokens and build nothing, unlike Saxon's, which consume
	/// the declaration or clause.
	/// </summary>
	public class QueryParser : net.sf.saxon.expr.parser.ExpressionParser
	{
		public object catchDepth;

		public net.sf.saxon.expr.StaticContext env;

		public net.sf.saxon.om.NameChecker nameChecker;

		public string queryVersion;

		public global::java.util.Stack rangeVariables;

		public net.sf.saxon.expr.parser.Tokenizer t;

		public int XQUERY30;

		protected internal virtual void checkForClauseAllowingEmpty(net.sf.saxon.expr.flwor.ForClause clause)
		{
		}

		public virtual object currentTokenDisplay()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.currentTokenDisplay is not available in the engine stand-in");
		}

		public virtual void declareRangeVariable(object arg0)
		{
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.getExecutable is not available in the engine stand-in");
		}

		public virtual int getPermittedFunctions()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.getPermittedFunctions is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.query.QueryModule getStaticContext()
		{
			return (net.sf.saxon.query.QueryModule)env;
		}

		public override net.sf.saxon.expr.parser.Tokenizer getTokenizer()
		{
			return t;
		}

		public virtual bool isKeyword(string arg0)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.isKeyword is not available in the engine stand-in");
		}

		protected internal virtual bool isReservedInQuery(string uri)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.isReservedInQuery is not available in the engine stand-in");
		}

		/// <summary>
		/// Does not move the tokenizer here, as Saxon's does.
		/// </summary>
		public virtual void lookAhead()
		{
		}

		public virtual net.sf.saxon.expr.LetExpression makeLetExpression()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.makeLetExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.LocalNameTest makeLocalNameTest(int arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.makeLocalNameTest is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.NamespaceTest makeNamespaceTest(int arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.makeNamespaceTest is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.pattern.NameTest makeNameTest(int arg0, string arg1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.makeNameTest is not available in the engine stand-in");
		}

		public virtual void makeSimpleContent(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.instruct.NamespaceConstructor namespaceConstructor1, int arg2)
		{
		}

		public virtual net.sf.saxon.om.StructuredQName makeStructuredQName(string arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.makeStructuredQName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeTracer(int arg0, object arg1, int arg2, net.sf.saxon.om.StructuredQName structuredQName3)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.makeTracer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.query.QueryParser newParser()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.newParser is not available in the engine stand-in");
		}

		protected internal virtual object parseAnnotations()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.parseAnnotations is not available in the engine stand-in");
		}

		protected internal virtual void parseContextItemDeclaration()
		{
		}

		protected internal virtual void parseCountClause(global::java.util.List clauseList)
		{
		}

		protected internal virtual void parseDecimalFormatDeclaration()
		{
		}

		protected internal virtual void parseDefaultDecimalFormat()
		{
		}

		public virtual void parseFunctionDeclaration(global::java.util.HashMap hashMap0)
		{
		}

		protected internal virtual void parseGroupByClause(global::java.util.List clauseList)
		{
		}

		protected internal virtual net.sf.saxon.expr.Expression parseInlineFunction()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.parseInlineFunction is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseNamedNamespaceConstructor(int offset)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.parseNamedNamespaceConstructor is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseNamespaceConstructor(int offset)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.parseNamespaceConstructor is not available in the engine stand-in");
		}

		protected internal virtual void parseOuterForClause(global::java.util.List clauseList)
		{
		}

		protected internal virtual void parseOutputDeclaration(net.sf.saxon.om.StructuredQName varName, string value)
		{
		}

		protected internal virtual void parseRevalidationDeclaration()
		{
		}

		protected internal virtual net.sf.saxon.expr.Expression parseSwitchExpression()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.parseSwitchExpression is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseTryCatchExpression()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.parseTryCatchExpression is not available in the engine stand-in");
		}

		protected internal virtual void parseUpdatingFunctionDeclaration()
		{
		}

		protected internal virtual void parseWindowClause(global::java.util.List clauseList)
		{
		}

		protected internal virtual net.sf.saxon.expr.Expression processGroupingExpression(global::java.util.List clauseList, net.sf.saxon.expr.Expression action)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.processGroupingExpression is not available in the engine stand-in");
		}

		public virtual string readCollationName()
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.readCollationName is not available in the engine stand-in");
		}

		public virtual void setLocation(object arg0, int arg1)
		{
		}

		private net.sf.saxon.expr.instruct.NamespaceConstructor location;

		public virtual void setLocation(net.sf.saxon.expr.instruct.NamespaceConstructor namespaceConstructor0)
		{
			this.location = namespaceConstructor0;
		}

		public static net.sf.saxon.expr.Expression stringify(net.sf.saxon.expr.Expression expression0, bool arg1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("QueryParser.stringify is not available in the engine stand-in");
		}

		/// <summary>
		/// Drops the warning here; Saxon reports it.
		/// </summary>
		public virtual void warning(string arg0)
		{
		}

		public class LetClause : java.lang.Object
		{
			public object variable;

		private net.sf.saxon.expr.flwor.LocalVariableBinding rangeVariable;

			public virtual void setRangeVariable(net.sf.saxon.expr.flwor.LocalVariableBinding localVariableBinding0)
			{
			this.rangeVariable = localVariableBinding0;
		}

		private net.sf.saxon.expr.Expression sequence;

			public virtual void setSequence(net.sf.saxon.expr.Expression expression0)
			{
			this.sequence = expression0;
		}
		}
	}
}
