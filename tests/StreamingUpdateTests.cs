using System.Reflection;
using Xunit;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;

namespace Weldelia.Tests;

/// <summary>
/// Streaming, XQuery Update, the assign instruction and the quick XPath parser. No licence is
/// present: each test begins behind its check, with its own input, on the build's stand-ins.
/// </summary>
public class StreamingUpdateTests
{
	/// <summary>The tokens the engine's lexer would give, handed in as (token, value) pairs.</summary>
	private class HandedTokens : Tokenizer
	{
		private readonly (int Token, string Value)[] tokens;
		private int position;

		public HandedTokens(params (int, string)[] tokens) => this.tokens = tokens;

		public override void tokenize(string expression, int start, int end)
		{
			position = 0;
			this.next();
		}

		public override void next()
		{
			(currentToken, currentTokenValue) = position < tokens.Length ? tokens[position] : (Token.EOF, null);
			currentTokenStartOffset = position++;
		}
	}

	private static object Call(object target, string name, params object[] args) =>
		target.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)!.Invoke(target, args);

	[Fact]
	public void QuickXPathParserAndUpdateHookBuildTheirExpressionsFromTheTokens()
	{
		var config = new com.weldelia.config.EnterpriseConfiguration();
		XPathParser parser = config.newExpressionParser("XP", false, 31);
		var quick = (com.weldelia.ee.optim.QuickXPathParser)typeof(XPathParser)
			.GetField("accelerator", BindingFlags.Instance | BindingFlags.NonPublic)!.GetValue(parser);
		var env = new net.sf.saxon.sxpath.IndependentContext(config);
		Expression Parse(string text, params (int, string)[] tokens) => quick.parse(new HandedTokens(tokens), env, text, 0, Token.EOF);

		Assert.IsType<ContextItemExpression>(Parse(".", (205, ".")));
		var child = Assert.IsType<AxisExpression>(Parse("a", (Token.NAME, "a")));
		Assert.Equal(net.sf.saxon.om.AxisInfo.CHILD, child.getAxis());
		Assert.Equal("a", ((net.sf.saxon.pattern.NameTest)child.getNodeTest()).getLocalPart());
		var attribute = Assert.IsType<AxisExpression>(Parse("@id", (3, "@"), (Token.NAME, "id")));
		Assert.Equal(net.sf.saxon.om.AxisInfo.ATTRIBUTE, attribute.getAxis());
		Assert.Equal("id", ((net.sf.saxon.pattern.NameTest)attribute.getNodeTest()).getLocalPart());
		var path = Assert.IsType<SlashExpression>(Parse("a/b", (Token.NAME, "a"), (Token.SLASH, "/"), (Token.NAME, "b")));
		Assert.Equal("b", ((net.sf.saxon.pattern.NameTest)((AxisExpression)path.getActionExpression()).getNodeTest()).getLocalPart());
		var number = Assert.IsAssignableFrom<Literal>(Parse("12", (Token.NUMBER, "12")));
		Assert.Equal("12", number.getValue().getStringValue());

		// The update hook: `delete node` is one token (112) of the engine's lexer; the operand `.`
		// is built by hand, as the engine's parser would.
		var hook = new com.weldelia.ee.update.XQueryParserExtensionEE(true);
		var query = new HandParser { t = new HandedTokens((112, "delete node"), (205, ".")) };
		query.t.tokenize("delete node .", 0, -1);
		var delete = Assert.IsType<com.weldelia.ee.update.DeleteExpression>(Call(hook, "parseExtendedExprSingle", query));
		Assert.IsType<ContextItemExpression>(delete.getTargetExp());
	}

	private class HandParser : net.sf.saxon.query.XQueryParser
	{
		public override Expression parseExprSingle() =>
			t.currentToken == 205 ? new ContextItemExpression() : throw new InvalidOperationException("token " + t.currentToken);
	}
}
