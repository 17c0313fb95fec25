/*
 * Parses a restricted XPath path language and turns it into a streaming Pattern, rejecting any
 * construct outside the subset. parseSelector sets up the tokenizer, environment and QName parser,
 * then descends through parseUnionExpression, parseRelativePath and parseStepExpression, each
 * reading from the shared tokenizer t. The isFieldSubset flag, set per call, decides whether
 * attribute steps are allowed. The simplified and type-checked expression is kept for
 * getOptimizedExpression and also handed to StreamingPatternMaker. The parse methods rely on t,
 * env and the flag being set by parseSelector first.
 */
using System;
using com.weldelia.ee.stream;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;

namespace com.weldelia.ee.schema.sdoc {
    public class SelectionParser : net.sf.saxon.expr.parser.XPathParser
    {
        /// <summary>
        /// Set on each parseSelector call; when false, every attribute-step branch in
        /// parseStepExpression grumbles.
        /// </summary>
        internal bool isFieldSubset;
        /// <summary>
        /// Holds the expression from the most recent parseSelector call that got past type
        /// checking; null before any such call.
        /// </summary>
        internal Expression optimizedExpression;
        
        public SelectionParser()
        {
            
        }
        
        /// <summary>
        /// The tokenizer, environment and QName parser must all be set before parseUnionExpression
        /// runs, since the step parsers read t and env directly.
        /// </summary>
        public virtual Pattern parseSelector(String expression, net.sf.saxon.expr.StaticContext env, bool isField)
        {
            setLanguage(0, 20);
            this.env = env;
            charChecker = env.getConfiguration().getValidCharacterChecker();
            isFieldSubset = isField;
            t = new Tokenizer();
            t.languageLevel = 20;
            net.sf.saxon.om.QNameParser qp = new net.sf.saxon.om.QNameParser(env.getNamespaceResolver());
            setQNameParser(qp);
            try
            {
                t.tokenize(expression, 0, -1);
            }
            catch (XPathException err)
            {
                grumble(err.getMessage());
            }
            Expression exp = parseUnionExpression();
            // After a complete union expression, any token left over, such as a trailing operator,
            // is reported here rather than ignored.
            if (t.currentToken != Token.EOF)
            {
                grumble(new java.lang.StringBuilder().append("Unexpected token ").append(currentTokenDisplay()).append(" beyond end of expression").toString());
            }
            exp.setLocation(makeLocation());
            exp.setRetainedStaticContext(env.makeRetainedStaticContext());
            ExpressionVisitor visitor = ExpressionVisitor.make(env);
            // Type checking is done with a node as the context item, so steps are checked as
            // starting from a node.
            exp = exp.simplify().typeCheck(visitor, env.getConfiguration().makeContextItemStaticInfo(net.sf.saxon.pattern.AnyNodeTest.getInstance(), true));
            optimizedExpression = exp;
            java.util.ArrayList diags = new java.util.ArrayList();
            // Any problem found while building the pattern is added to diags rather than being
            // raised directly.
            Pattern pattern = StreamingPatternMaker.makeStreamingPattern(exp, env.getConfiguration(), diags);
            // Only the first diagnostic becomes the exception message; with an empty list the
            // pattern is returned.
            if (!diags.isEmpty())
            {
                String message = (String)diags.get(0);
                throw new XPathException(message);
            }
            return pattern;
        }

        protected internal virtual Expression parseUnionExpression()
        {
            Expression exp = parseRelativePath();
            while (t.currentToken == Token.UNION)
            {
                // The tokenizer gives the same token for the keyword and the bar, so the token
                // text is checked to accept only '|'.
                if (t.currentTokenValue.Equals("union"))
                {
                    grumble("Union operator in the selector/field XPath subset must be written as '|'");
                }
                nextToken();
                exp = new VennExpression(exp, 1, parseRelativePath());
                setLocation(exp);
            }
            return exp;
        }

        protected internal override Expression parseRelativePath()
        {
            bool first = true;
            Expression exp = parseStepExpression();
            while (t.currentToken == Token.SLASH || t.currentToken == Token.SLASH_SLASH)
            {
                // Allows '//' only as the first operator and only after a leading '.'. For
                // example, './/a' passes, but 'a//b' and './/a//b' are rejected.
                if (t.currentToken == Token.SLASH_SLASH && (!first || !(exp is ContextItemExpression)))
                {
                    grumble("The // operator can be used only at the start of the path, preceded by '.'");
                }
                first = false;
                int op = t.currentToken;
                nextToken();
                Expression next = parseStepExpression();
                if (op == Token.SLASH)
                {
                    exp = new SlashExpression(exp, next);
                }
                else
                {
                    // A '//' step is built as an axis-5 step followed by the next step, joined by
                    // a SlashExpression.
                    AxisExpression descendants = new AxisExpression(5, null);
                    setLocation(descendants);
                    SlashExpression path = new SlashExpression(descendants, next);
                    setLocation(path);
                    // A leading '.' is dropped, so './/a' becomes just the axis-5 step followed by
                    // 'a', with no context-item step in front.
                    if (exp is ContextItemExpression)
                    {
                        exp = path;
                    }
                    else
                    {
                        exp = new SlashExpression(exp, path);
                    }
                }
                setLocation(exp);
            }
            return exp;
        }

        protected internal virtual Expression parseStepExpression()
        {
            int token = t.currentToken;
            // Token 3 goes straight to an attribute step (axis 2) and only needs one of the tokens
            // 201, 207 or 208 after it.
            if (token == 3)
            {
                if (!isFieldSubset)
                {
                    grumble("The attribute axis cannot be used in a selector XPath");
                }
                nextToken();
                int tokenAfterAxis = t.currentToken;
                if (tokenAfterAxis == 201 || tokenAfterAxis == 207 || tokenAfterAxis == 208)
                {
                    AxisExpression attributeStep = new AxisExpression(2, parseNodeTest(2));
                    setLocation(attributeStep);
                    return attributeStep;
                }
                grumble(new java.lang.StringBuilder().append("Unexpected token ").append(currentTokenDisplay()).append(" after axis name").toString());
            }
            else
            {
                if (token == 36)
                {
                    int axis = AxisInfo.getAxisNumber(t.currentTokenValue);
                    // Any axis name other than 3 or 2 is rejected, and axis 2 is allowed only in
                    // the field subset.
                    if (axis != 3 && axis != 2)
                    {
                        grumble("Only the child and attribute axes are permitted");
                    }
                    if (axis == 2 && !isFieldSubset)
                    {
                        grumble("The attribute axis cannot be used in a selector XPath");
                    }
                    // The node kind passed to parseNodeTest comes from the principal-node table
                    // for the chosen axis.
                    short principalNodeKind = (short)AxisInfo.principalNodeType[axis];
                    nextToken();
                    int tokenAfterAxis = t.currentToken;
                    if (tokenAfterAxis == 201 || tokenAfterAxis == 207 || tokenAfterAxis == 208)
                    {
                        AxisExpression axisStep = new AxisExpression((byte)axis, parseNodeTest(principalNodeKind));
                        setLocation(axisStep);
                        return axisStep;
                    }
                    grumble(new java.lang.StringBuilder().append("Unexpected token ").append(currentTokenDisplay()).append(" after axis name").toString());
                }
                else if (token == 205)
                {
                    nextToken();
                    ContextItemExpression contextItem = new ContextItemExpression();
                    setLocation(contextItem);
                    return contextItem;
                }
                else
                {
                    // A step that starts with token 201, 207 or 208 and has no axis becomes an
                    // axis-3 step with node kind 1.
                    if (token == 201 || token == 207 || token == 208)
                    {
                        AxisExpression childStep = new AxisExpression(3, parseNodeTest(1));
                        setLocation(childStep);
                        return childStep;
                    }
                    grumble(new java.lang.StringBuilder().append("Unexpected token ").append(currentTokenDisplay()).append(" in path expression").toString());
                }
            }
            // Each branch that builds a step returns it, so control reaches here only after one of
            // the grumble calls above.
            return null;
        }

        /// <summary>
        /// Returns null until a parseSelector call has stored an expression.
        /// </summary>
        public virtual Expression getOptimizedExpression()
        {
            return optimizedExpression;
        }
    }
}
