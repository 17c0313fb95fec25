/*
 * Extends the XQuery parser with update syntax, revalidation declarations and a streamability
 * check. The constructor fixes the language level and whether update syntax is accepted, and
 * newParser copies both into any child parser. parseExprSingle routes the update token codes to
 * UpdateParser, passing this parser, only when updating is enabled, and otherwise defers to the
 * base grammar. The revalidation flag is per instance, so a repeated declaration within one parser
 * is rejected.
 */
using java.lang;
using java.util;
using com.weldelia.expr;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.type;


namespace com.weldelia.ee.update
{
	public class XQueryParserEE : XQueryParserPE
	{
		private bool acceptUpdateSyntax;

		private bool foundRevalidationDeclaration;

		public XQueryParserEE(string queryVersion, bool updating) : base(queryVersion)
		{
			acceptUpdateSyntax = false;
			foundRevalidationDeclaration = false;
			this.queryVersion = queryVersion;
			acceptUpdateSyntax = updating;
			// Versions other than the 3.0 and 3.1 constants leave the base language settings
			// unchanged; 3.1 turns on both the 3.0 and 3.1 syntax flags.
			if (queryVersion.Equals(XQUERY30))
			{
				setLanguage(3, 30);
				allowXPath30Syntax = true;
			}
			if (queryVersion.Equals(XQUERY31))
			{
				setLanguage(3, 31);
				allowXPath30Syntax = true;
				allowXPath31Syntax = true;
			}
		}

		private void checkXQueryUpdate()
		{
			// Called before update-only constructs such as the revalidation declaration, so they
			// are rejected when updating was not requested.
			if (!acceptUpdateSyntax)
			{
				grumble("XQuery update syntax encountered in a non-updating query");
			}
		}

		public override XQueryParser newParser()
		{
			return new XQueryParserEE(queryVersion, acceptUpdateSyntax);
		}

		public override int getPermittedFunctions()
		{
			// Flags are ORed into one mask; for example a 3.1 updating parser returns 1|16|128|8 =
			// 153, and a 3.0 non-updating one returns 1|16 = 17.
			int permitted = 1;
			if (allowXPath30Syntax)
			{
				permitted |= 16;
			}
			if (allowXPath31Syntax)
			{
				permitted |= 128;
			}
			if (acceptUpdateSyntax)
			{
				permitted |= 8;
			}
			return permitted;
		}

		protected internal override void parseRevalidationDeclaration()
		{
			checkXQueryUpdate();
			if (foundRevalidationDeclaration)
			{
				grumble("declare revalidation appears more than once", "XUST0003");
			}
			// The flag is set after the check, so the second declaration in the same parser
			// reports XUST0003.
			foundRevalidationDeclaration = true;
			nextToken();
			expect(Token.NAME);
			int revalidationMode;
			if ("strict".Equals(t.currentTokenValue))
			{
				revalidationMode = net.sf.saxon.lib.Validation.STRICT;
			}
			else
			{
				if ("lax".Equals(t.currentTokenValue))
				{
					revalidationMode = net.sf.saxon.lib.Validation.LAX;
				}
				else
				{
					if ("skip".Equals(t.currentTokenValue))
					{
						revalidationMode = net.sf.saxon.lib.Validation.SKIP;
					}
					else
					{
						// SKIP is assigned after the error so that revalidationMode is definitely
						// set on every path.
						grumble("revalidation mode must be 'strict', 'lax', or 'skip'");
						revalidationMode = net.sf.saxon.lib.Validation.SKIP;
					}
				}
			}
			((QueryModule)env).setRevalidationMode(revalidationMode);
			// Steps past the mode name checked above.
			nextToken();
		}

		protected internal override void parseUpdatingFunctionDeclaration()
		{
			ArrayList arrayList = new ArrayList();
			arrayList.add(new Annotation(Annotation.UPDATING));
			parseFunctionDeclaration(arrayList);
		}

		public override Expression parseExprSingle()
		{
			// Without update mode, update token codes get no special treatment and go through the
			// base grammar.
			if (!acceptUpdateSyntax)
			{
				return base.parseExprSingle();
			}
			switch (t.currentToken)
			{
			case 111:
				return UpdateParser.parseInsertExpression(this);
			case 112:
				return UpdateParser.parseDeleteExpression(this);
			case 113:
				return UpdateParser.parseReplaceNodeExpression(this);
			case 114:
				return UpdateParser.parseReplaceValueExpression(this);
			case 115:
				return UpdateParser.parseRenameExpression(this);
			case 219:
				return UpdateParser.parseTransformExpression(this);
			default:
				return base.parseExprSingle();
			}
		}

		public override void checkStreamability(Expression exp, ContextItemStaticInfo contextInfo)
		{
			ArrayList arrayList = new ArrayList();
			com.weldelia.ee.stream.PostureAndSweep streamability = (com.weldelia.ee.stream.PostureAndSweep) exp.getStreamability(true, contextInfo, arrayList);
			// Either a free-ranging sweep or a roaming posture is enough to fail; only the first
			// collected reason is appended, giving e.g. "The expression is not streamable.
			// <reason>".
			if (streamability.getSweep() == com.weldelia.ee.stream.Sweep.FREE_RANGING || streamability.getPosture() == com.weldelia.ee.stream.Posture.ROAMING)
			{
				string text = "The expression is not streamable";
				if (!arrayList.isEmpty())
				{
					text = text + ". " + (string)arrayList.get(0);
				}
				throw new XPathException(text, "XTSE3430");
			}
		}
	}
}
