/*
 * Adds XQuery Update syntax to the PE query parser, switched on by the constructor's flag.
 * parseExtendedExprSingle checks the current token and hands off to the matching UpdateParser
 * method only when updates are accepted; otherwise it defers to the base class. A revalidation
 * declaration stores its mode on the QueryModule, where parseTransformExpression reads it, and a
 * second declaration is reported with XUST0003. Updating function declarations reuse the ordinary
 * function declaration parser with an UPDATING annotation.
 */
using System;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using com.weldelia.expr;
using Debug = System.Diagnostics.Debug;
using StringBuilder = System.Text.StringBuilder;
namespace com.weldelia.ee.update
{

    public class XQueryParserExtensionEE : com.weldelia.expr.XQueryParserExtensionPE
	{
		
        [LineNumberTable(new byte[]{ 159, 136, 98, 232, 60, 103, 199, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public XQueryParserExtensionEE(bool updating)
		{
			acceptUpdateSyntax = false;
			foundRevalidationDeclaration = false;
			acceptUpdateSyntax = updating;
		}

        [LineNumberTable(new byte[]{ 70, 104, 141 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void checkXQueryUpdate(XPathParser p)
		{
			// Called first by parseRevalidationDeclaration, so a non-updating query reports that
			// declaration through grumble.
			if (!acceptUpdateSyntax)
			{
				p.grumble("XQuery update syntax encountered in a non-updating query");
			}
		}

        [LineNumberTable(new byte[]{ 6, 103, 104, 144, 103, 102, 139, 103, 114, 100, 114, 100, 114, 132, 107, 130, 113, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void parseRevalidationDeclaration(XQueryParser p)
		{
			checkXQueryUpdate(p);
			// Tracked per extension instance, so the duplicate check covers only declarations seen
			// by this parser extension.
			if (foundRevalidationDeclaration){
				p.grumble("declare revalidation appears more than once", "XUST0003");
			}
			foundRevalidationDeclaration = true;
			p.nextToken();
			p.expect(Token.NAME);
			Tokenizer @in = p.getTokenizer();
			int mode;
			// The mode name is compared case-sensitively against the three literals. For example,
			// 'Strict' matches none of them and is reported.
			if (java.lang.String.instancehelper_equals("strict", @in.currentTokenValue)){
				mode = net.sf.saxon.lib.Validation.STRICT;
			}
			else{
				if (java.lang.String.instancehelper_equals("lax", @in.currentTokenValue)){
					mode = net.sf.saxon.lib.Validation.LAX;
				}
				else{
					if (java.lang.String.instancehelper_equals("skip", @in.currentTokenValue)){
						mode = net.sf.saxon.lib.Validation.SKIP;
					}
					else{
						p.grumble("revalidation mode must be 'strict', 'lax', or 'skip'");
						mode = net.sf.saxon.lib.Validation.SKIP;
					}
				}
			}
			((QueryModule) p.getStaticContext()).setRevalidationMode(mode);
			// Moves past the mode name so parsing resumes after the declaration.
			p.nextToken();
		}

        [LineNumberTable(new byte[]{ 34, 124 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void parseUpdatingFunctionDeclaration(XQueryParser p)
		{
			net.sf.saxon.query.Annotation.__clinit();
			// Differs from an ordinary function declaration only by the singleton annotation list
			// that carries UPDATING.
			p.parseFunctionDeclaration(AnnotationList.singleton(new net.sf.saxon.query.Annotation(net.sf.saxon.query.Annotation.UPDATING)));
		}

        [LineNumberTable(new byte[]{ 47, 107, 103, 159, 29, 137, 137, 137, 137, 137, 233, 69 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override Expression parseExtendedExprSingle(XPathParser p)
		{
			// With update syntax off, these tokens reach the base parser unchanged.
			if (acceptUpdateSyntax){
				Tokenizer t = p.getTokenizer();
				int token = t.currentToken;
				if (token == 111){return UpdateParser.parseInsertExpression(p);
				}
				else if (token == 112){return UpdateParser.parseDeleteExpression(p);
				}
				else if (token == 113){return UpdateParser.parseReplaceNodeExpression(p);
				}
				else if (token == 114){return UpdateParser.parseReplaceValueExpression(p);
				}
				else if (token == 115){return UpdateParser.parseRenameExpression(p);
				}
				else{
					if (token == 219)
					{
						return UpdateParser.parseTransformExpression(p);
					}
				}
			}
			return base.parseExtendedExprSingle(p);
		}

		[HideFromJava]
		static XQueryParserExtensionEE()
		{
			XQueryParserExtensionPE.__clinit();
		}
		
		/// <summary>
		/// Fixed by the constructor. It gates both the update dispatch and checkXQueryUpdate.
		/// </summary>
		private bool acceptUpdateSyntax;
		
		/// <summary>
		/// Becomes true after the first revalidation declaration, so any later one is reported as a
		/// duplicate.
		/// </summary>
		private bool foundRevalidationDeclaration;
	}
}
