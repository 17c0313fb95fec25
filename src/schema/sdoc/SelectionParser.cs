/*
 * Parses the restricted XPath of selector and field expressions into a streaming Pattern.
 * parseSelector prepares the tokenizer and context, then descends through parseUnionExpression,
 * parseRelativePath and parseStepExpression. Each of these reads the current token of t and
 * reports breaches of the subset through grumble. isFieldSubset is set on each call and decides
 * whether attribute steps are allowed, so one parser serves both selectors and fields.
 */
using System;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.@value;
using net.sf.saxon.om;
using java.util;
namespace com.weldelia.schema.sdoc
{
	public class SelectionParser : ExpressionParser
	{
		internal bool isFieldSubset;

		public static void RunTypeInitSelectionParser()
		{
		}

		public SelectionParser()
		{
		}

		/// <summary>
		/// env, nameChecker, isFieldSubset and t must be set first because the parse methods read
		/// them. A tokenizer error is passed on through grumble, and any token other than 0 left
		/// after the union is trailing input. The tree is simplified and type-checked with any node
		/// as context item, then turned into a streaming pattern. The first reason
		/// StreamingPatternMaker returns is thrown as an XPathException.
		/// </summary>
		public virtual net.sf.saxon.pattern.Pattern parseSelector(string expression, net.sf.saxon.expr.StaticContext env, bool isField)
		{
			int num = isField ? 1 : 0;
			setLanguage(ExpressionParser.XPATH, DecimalValue.TWO);
			this.env = env;
			this.nameChecker = env.getConfiguration().getNameChecker();
			this.isFieldSubset = (num != 0);
			this.t = new Tokenizer();
			try
			{
				this.t.tokenize(expression, 0, -1, 1);
			}
			catch (XPathException ex)
			{
				this.grumble(ex.getMessage());
			}
			Expression expression2 = this.parseUnionExpression();
			if (this.t.currentToken != 0)
			{
				this.grumble("Unexpected token " + this.currentTokenDisplay() + " beyond end of expression");
			}
			ExpressionVisitor expressionVisitor = ExpressionVisitor.make(env, null);
			expression2 = expression2.simplify(expressionVisitor).typeCheck(expressionVisitor, new ExpressionVisitor.ContextItemType(AnyNodeTest.getInstance(), true));
			List reasons = new ArrayList();
			Pattern result = com.weldelia.stream.StreamingPatternMaker.makeStreamingPattern(expression2, env.getConfiguration(), reasons);
			if (!reasons.isEmpty())
			{
				string message = (string)reasons.get(0);
				throw new XPathException(message);
			}
			return result;
		}

		/// <summary>
		/// Loops while token 1 is current, building left-nested alternatives, so a|b|c becomes
		/// ((a|b)|c). The keyword spelling union is rejected.
		/// </summary>
		protected internal virtual Expression parseUnionExpression()
		{
			Expression expression = this.parseRelativePath();
			while (this.t.currentToken == 1)
			{
				if (this.t.currentTokenValue.Equals("union"))
				{
					this.grumble("Union operator in the selector/field XPath subset must be written as '|'");
				}
				this.nextToken();
				expression = new VennExpression(expression, 1, this.parseRelativePath());
				this.setLocation(expression);
			}
			return expression;
		}

		protected internal override Expression parseRelativePath()
		{
			// True only before the first operator. Token 8, which the message calls //, is
			// accepted only then and only after a '.' step, so .//a passes but a//b fails.
			bool flag = true;
			Expression expr = this.parseStepExpression();
			while (this.t.currentToken == 2 || this.t.currentToken == 8)
			{
				if (this.t.currentToken == 8 && (!flag || !(expr is ContextItemExpression)))
				{
					this.grumble("The // operator can be used only at the start of the path, preceded by '.'");
				}
				flag = false;
				int currentToken = this.t.currentToken;
				this.nextToken();
				Expression expression = this.parseStepExpression();
				if (currentToken != 2)
				{
					// The step goes under an axis-5 AxisExpression; when the left side is '.',
					// this pair replaces it entirely.
					AxisExpression axisExpression = new AxisExpression(5, null);
					this.setLocation(axisExpression);
					SlashExpression slashExpression = new SlashExpression(axisExpression, expression);
					this.setLocation(slashExpression);
					if (expr is ContextItemExpression)
					{
						expr = slashExpression;
					}
					else
					{
						expr = new SlashExpression(expr, slashExpression);
					}
				}
				else
				{
					expr = new SlashExpression(expr, expression);
				}
				this.setLocation(expr);
			}
			return expr;
		}

		protected internal virtual Expression parseStepExpression()
		{
			int currentToken = this.t.currentToken;
			// Token 205 yields the context item; tokens 201, 207 and 208 start a node test on axis
			// 3.
			if (currentToken == 205)
			{
				this.nextToken();
				return new ContextItemExpression();
			}
			if (currentToken == 201 || currentToken == 207 || currentToken == 208)
			{
				return new AxisExpression(3, this.parseNodeTest(1));
			}
			// Attribute steps are allowed only while parsing a field.
			if (currentToken == 3)
			{
				if (!this.isFieldSubset)
				{
					this.grumble("The attribute axis cannot be used in a selector XPath");
				}
				this.nextToken();
				int currentToken2 = this.t.currentToken;
				if (currentToken2 == 201 || currentToken2 == 207 || currentToken2 == 208)
				{
					return new AxisExpression(2, this.parseNodeTest(2));
				}
				this.grumble("Unexpected token " + this.currentTokenDisplay() + " after axis name");
			}
			if (currentToken == 3 || currentToken == 36)
			{
				// An explicit axis name must resolve to axis 3 or 2, and axis 2 is refused outside
				// fields with the attribute-axis message.
				byte axis = AxisInfo.getAxisNumber(this.t.currentTokenValue);
				if (axis != 3 && axis != 2)
				{
					this.grumble("Only the child and attribute axes are permitted");
				}
				if (axis == 2 && !this.isFieldSubset)
				{
					this.grumble("The attribute axis cannot be used in a selector XPath");
				}
				short nodeKind = AxisInfo.principalNodeType[axis];
				this.nextToken();
				int currentToken3 = this.t.currentToken;
				if (currentToken3 == 201 || currentToken3 == 207 || currentToken3 == 208)
				{
					return new AxisExpression(axis, this.parseNodeTest(nodeKind));
				}
				this.grumble("Unexpected token " + this.currentTokenDisplay() + " after axis name");
			}
			// Any other token is an error; null is returned only if grumble returns.
			this.grumble("Unexpected token " + this.currentTokenDisplay() + " in path expression");
			return null;
		}
	}
}
