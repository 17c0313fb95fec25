// Stand-in for the base engine's ParserExtension: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ParserExtension : java.lang.Object
	{
		public virtual global::net.sf.saxon.type.ItemType parseExtendedItemType(global::net.sf.saxon.expr.parser.XPathParser p)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseExtendedItemType is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.LocalBinding findOuterRangeVariable(global::net.sf.saxon.expr.parser.XPathParser p, global::net.sf.saxon.om.StructuredQName qName)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.findOuterRangeVariable is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression parseNamedFunctionReference(global::net.sf.saxon.expr.parser.XPathParser p)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseNamedFunctionReference is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.type.ItemType parseFunctionItemType(global::net.sf.saxon.expr.parser.XPathParser p, global::net.sf.saxon.query.AnnotationList annotations)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseFunctionItemType is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression parseTildePattern(global::net.sf.saxon.expr.parser.XPathParser p)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseTildePattern is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression makeArgumentPlaceMarker(global::net.sf.saxon.expr.parser.XPathParser p)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.makeArgumentPlaceMarker is not available in the engine stand-in");
		}

		protected internal virtual global::net.sf.saxon.expr.Expression parseInlineFunction(global::net.sf.saxon.expr.parser.XPathParser p, global::net.sf.saxon.query.AnnotationList annotations)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseInlineFunction is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression parseSimpleInlineFunction(global::net.sf.saxon.expr.parser.XPathParser p)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseSimpleInlineFunction is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression makeCurriedFunction(global::net.sf.saxon.expr.parser.XPathParser parser, int offset, global::net.sf.saxon.om.StructuredQName name, global::net.sf.saxon.expr.Expression[] args, global::net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.makeCurriedFunction is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.expr.Expression createDynamicCurriedFunction(global::net.sf.saxon.expr.parser.XPathParser p, global::net.sf.saxon.expr.Expression functionItem, global::java.util.ArrayList args, global::net.sf.saxon.z.IntSet placeMarkers)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.createDynamicCurriedFunction is not available in the engine stand-in");
		}

		/// <summary>
		/// This hook and the three void declaration hooks below accept silently, where Saxon's base
		/// ParserExtension reports these declarations as errors.
		/// </summary>
		public virtual void handleExternalFunctionDeclaration(global::net.sf.saxon.query.XQueryParser p, global::net.sf.saxon.query.XQueryFunction func)
		{
		}

		protected internal virtual net.sf.saxon.expr.Expression parseExtendedExprSingle(net.sf.saxon.expr.parser.XPathParser p)
		{
			throw new net.sf.saxon.trans.XPathException("ParserExtension.parseExtendedExprSingle is not available in the engine stand-in");
		}

		public virtual void parseRevalidationDeclaration(net.sf.saxon.query.XQueryParser p)
		{
		}

		public virtual void parseTypeAliasDeclaration(net.sf.saxon.query.XQueryParser p)
		{
		}

		public virtual void parseUpdatingFunctionDeclaration(net.sf.saxon.query.XQueryParser p)
		{
		}
	}
}
