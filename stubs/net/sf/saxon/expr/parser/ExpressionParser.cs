// Stand-in for the base engine's ExpressionParser: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ExpressionParser : java.lang.Object
	{
		public bool allowXPath30Syntax;

		public object languageVersion;

		public const int XPATH = 1;

		/// <summary>
		/// Pushes nothing here, so getRangeVariables never shows the variable; the engine's parser
		/// pushes it onto its range-variable stack.
		/// </summary>
		public virtual void declareRangeVariable(net.sf.saxon.expr.instruct.UserFunctionParameter userFunctionParameter0)
		{
		}

		/// <summary>
		/// Checks nothing here; the engine's parser reports an error when the current token is not
		/// the expected one.
		/// </summary>
		public virtual void expect(int arg0)
		{
		}

		protected internal virtual net.sf.saxon.expr.Binding findRangeVariable(net.sf.saxon.om.StructuredQName qName)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.findRangeVariable is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Container getDefaultContainer()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.getDefaultContainer is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NameChecker getNameChecker()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.getNameChecker is not available in the engine stand-in");
		}

		public virtual global::java.util.Stack getRangeVariables()
		{
			return rangeVariables;
		}

		public virtual net.sf.saxon.expr.StaticContext getStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.getStaticContext is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Tokenizer getTokenizer()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.getTokenizer is not available in the engine stand-in");
		}

		/// <summary>
		/// Returns normally here, whereas the engine's parser throws a static error, so code after
		/// a grumble call still runs.
		/// </summary>
		public virtual void grumble(string arg0)
		{
		}

		public virtual void grumble(string arg0, string arg1)
		{
		}

		public virtual void grumble(string arg0, string arg1, int arg2)
		{
		}

		protected internal virtual bool isNamespaceTestAllowed()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.isNamespaceTestAllowed is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression makeCurriedFunction(int offset, net.sf.saxon.om.StructuredQName name, net.sf.saxon.expr.Expression[] args, net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.makeCurriedFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName makeStructuredQName(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.makeStructuredQName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeTracer(int arg0, net.sf.saxon.functions.IntegratedFunctionCall integratedFunctionCall1, int arg2, net.sf.saxon.om.StructuredQName structuredQName3)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.makeTracer is not available in the engine stand-in");
		}

		public virtual void nextToken()
		{
		}

		public virtual net.sf.saxon.expr.Expression parse(string arg0, int arg1, int arg2, int arg3, net.sf.saxon.sxpath.XPathStaticContext xPathStaticContext4)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parse is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseDynamicFunctionCall(net.sf.saxon.expr.Expression functionItem)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseDynamicFunctionCall is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression parseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression parseExprSingle()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseExprSingle is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression parseFunctionArgument()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseFunctionArgument is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.type.ItemType parseFunctionItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseFunctionItemType is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseInlineFunction(global::java.util.Map annotations)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseInlineFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType parseItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseItemType is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseLiteralFunctionItem()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseLiteralFunctionItem is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseMapExpression()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseMapExpression is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.type.ItemType parseMapItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseMapItemType is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.type.ItemType parseParenthesizedItemType()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseParenthesizedItemType is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseRelativePath()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseRelativePath is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType parseSequenceType()
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseSequenceType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType parseSequenceType(string arg0, net.sf.saxon.expr.StaticContext staticContext1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.parseSequenceType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression reportMissingFunction(int arg0, net.sf.saxon.om.StructuredQName structuredQName1, net.sf.saxon.expr.Expression[] expressions2)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionParser.reportMissingFunction is not available in the engine stand-in");
		}

		public virtual void setLanguage(int arg0, object arg1)
		{
		}

		public virtual void setLocation(net.sf.saxon.functions.IntegratedFunctionCall integratedFunctionCall0, int arg1)
		{
		}

		private global::java.util.Stack rangeVariables;

		public virtual void setRangeVariables(global::java.util.Stack stack0)
		{
			this.rangeVariables = stack0;
		}

		public virtual void undeclareRangeVariable()
		{
		}
	}
}
