// Stand-in for the base engine's XPathParser: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class XPathParser : java.lang.Object
	{
		protected internal virtual global::net.sf.saxon.expr.Expression parseNamedFunctionReference()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseNamedFunctionReference is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.type.ItemType parseFunctionItemType()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseFunctionItemType is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression parseInlineFunction(global::java.util.List annotations)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseInlineFunction is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression makeCurriedFunction(int offset, global::net.sf.saxon.om.StructuredQName name, global::net.sf.saxon.expr.Expression[] args, global::net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.makeCurriedFunction is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression parseFunctionArgument()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseFunctionArgument is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.LocalBinding findRangeVariable(global::net.sf.saxon.om.StructuredQName qName)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.findRangeVariable is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression createDynamicCurriedFunction(global::net.sf.saxon.expr.Expression functionItem, global::java.util.ArrayList args, global::net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.createDynamicCurriedFunction is not available in the engine stand-in");
		}

		public bool allowXPath30Syntax;

		public object charChecker;

		public net.sf.saxon.expr.StaticContext env;

		public net.sf.saxon.expr.parser.Tokenizer t;

		public const int XPATH = 1;

		/// <summary>
		/// This check and the two version and extension checks below accept everything, where Saxon
		/// raises a syntax error if the feature is not enabled.
		/// </summary>
		public virtual void checkHofFeature()
		{
		}

		public virtual void checkLanguageVersion30()
		{
		}

		public virtual void checkSyntaxExtensions(string arg0)
		{
		}

		public virtual object currentTokenDisplay()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.currentTokenDisplay is not available in the engine stand-in");
		}

		/// <summary>
		/// Neither this nor undeclareRangeVariable touches the range-variable stack, which Saxon
		/// pushes and pops here.
		/// </summary>
		public virtual void declareRangeVariable(object arg0)
		{
		}

		/// <summary>
		/// Accepts any token, whereas Saxon reports an error when the current token is not the
		/// expected one.
		/// </summary>
		public virtual void expect(int arg0)
		{
		}

		public virtual net.sf.saxon.type.ItemType getPlainType(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.getPlainType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.QNameParser getQNameParser()
		{
			return qNameParser;
		}

		public virtual global::java.util.Stack getRangeVariables()
		{
			return rangeVariables;
		}

		public virtual net.sf.saxon.expr.StaticContext getStaticContext()
		{
			return env;
		}

		public virtual net.sf.saxon.expr.parser.Tokenizer getTokenizer()
		{
			return t;
		}

		/// <summary>
		/// Does nothing, so syntax errors go unreported, whereas Saxon's grumble throws an
		/// XPathException. The two overloads below behave the same.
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

		public virtual bool isAllowXPath31Syntax()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.isAllowXPath31Syntax is not available in the engine stand-in");
		}

		public static bool isReservedFunctionName30(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.isReservedFunctionName30 is not available in the engine stand-in");
		}

		public static bool isReservedFunctionName31(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.isReservedFunctionName31 is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.Location makeLocation()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.makeLocation is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName makeStructuredQName(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.makeStructuredQName is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression makeTracer(int arg0, net.sf.saxon.expr.Expression expression1, int arg2, net.sf.saxon.om.StructuredQName structuredQName3)
		{
			if (codeInjector != null)
			{
				throw new net.sf.saxon.trans.XPathException("XPathParser.makeTracer with a code injector is not available in the engine stand-in");
			}
			return expression1;
		}

		public virtual void nextToken()
		{
			t.next();
		}

		public virtual net.sf.saxon.expr.Expression parse(string arg0, int arg1, int arg2, object arg3)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parse is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression parseExpression()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseExpression is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression parseExprSingle()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseExprSingle is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType parseExtendedSequenceType(string arg0, net.sf.saxon.expr.StaticContext staticContext1)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseExtendedSequenceType is not available in the engine stand-in");
		}

		public virtual object parseNodeTest(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseNodeTest is not available in the engine stand-in");
		}

		protected internal virtual net.sf.saxon.expr.Expression parseRelativePath()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseRelativePath is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType parseSequenceType()
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseSequenceType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType parseSequenceType(string arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.parseSequenceType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression reportMissingFunction(int arg0, net.sf.saxon.om.StructuredQName structuredQName1, net.sf.saxon.expr.Expression[] expressions2)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.reportMissingFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression reportMissingFunction(int arg0, net.sf.saxon.om.StructuredQName structuredQName1, net.sf.saxon.expr.Expression[] expressions2, global::java.util.ArrayList arrayList3)
		{
			throw new net.sf.saxon.trans.XPathException("XPathParser.reportMissingFunction is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.parser.XPathParser.Accelerator accelerator;

		public virtual void setAccelerator(net.sf.saxon.expr.parser.XPathParser.Accelerator quickXPathParser0)
		{
			this.accelerator = quickXPathParser0;
		}

		private bool allowAbsentExpression;

		public virtual void setAllowAbsentExpression(bool arg0)
		{
			this.allowAbsentExpression = arg0;
		}

		private int catchDepth;

		public virtual void setCatchDepth(int arg0)
		{
			this.catchDepth = arg0;
		}

		private net.sf.saxon.expr.parser.CodeInjector codeInjector;

		public virtual void setCodeInjector(net.sf.saxon.expr.parser.CodeInjector codeInjector0)
		{
			this.codeInjector = codeInjector0;
		}

		public virtual void setLanguage(int arg0, int arg1)
		{
		}

		/// <summary>
		/// Leaves the expression's location unset, unlike Saxon.
		/// </summary>
		public virtual void setLocation(net.sf.saxon.expr.Expression expression0, int arg1)
		{
		}

		private object location;

		public virtual void setLocation(object arg0)
		{
			this.location = arg0;
		}

		private net.sf.saxon.expr.parser.ParserExtension parserExtension;

		public virtual void setParserExtension(net.sf.saxon.expr.parser.ParserExtension hofParserExtension0)
		{
			this.parserExtension = hofParserExtension0;
		}

		private net.sf.saxon.om.QNameParser qNameParser;

		public virtual void setQNameParser(net.sf.saxon.om.QNameParser qNameParser0)
		{
			this.qNameParser = qNameParser0;
		}

		private global::java.util.Stack rangeVariables;

		public virtual void setRangeVariables(global::java.util.Stack stack0)
		{
			this.rangeVariables = stack0;
		}

		public virtual void undeclareRangeVariable()
		{
		}

		public class Accelerator : java.lang.Object
		{
		}
	}
}
