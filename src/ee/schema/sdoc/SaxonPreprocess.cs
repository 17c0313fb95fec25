/*
 * Compiles a saxon:preprocess annotation into an action expression and an optional reverse
 * expression, each wrapped as an Assertion with the variable $value declared. prepareAttributes
 * first resolves the XPath default element namespace. It then compiles both expressions with one
 * shared static context and evaluator. getAction and getReverseAction return the results and stay
 * null until prepareAttributes has run.
 */
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree.linked;

namespace com.weldelia.ee.schema.sdoc
{
	public class SaxonPreprocess : global::com.weldelia.ee.schema.sdoc.AnnotationParent
	{
		private global::com.weldelia.ee.schema.Assertion action;

		private global::com.weldelia.ee.schema.Assertion reverseAction;

		public SaxonPreprocess()
		{
			action = null;
			reverseAction = null;
		}

		public override void prepareAttributes()
		{
			AttributeCollection attributeList = getAttributeList();
			allowAttributes(attributeList, new string[4] { "action", "id", "reverse", "xpathDefaultNamespace" });
			// The attribute overrides the schema-wide default, and the special values below map to
			// the in-scope default namespace, the target namespace or no namespace.
			string defaultNamespace = attributeList.getValue("", "xpathDefaultNamespace");
			if (defaultNamespace == null)
			{
				defaultNamespace = getXSDSchema().getXPathDefaultNamespace();
			}
			if (defaultNamespace == "##defaultNamespace")
			{
				defaultNamespace = getURIForPrefix("", true);
			}
			else if (defaultNamespace == NAMESPACE_TARGET)
			{
				defaultNamespace = getXSDSchema().getTargetNamespace();
			}
			else if (defaultNamespace == NAMESPACE_LOCAL)
			{
				defaultNamespace = "";
			}
			string expressionText = attributeList.getValue("", "action");
			// A missing action is reported and replaced by the context-item expression so that
			// compilation can continue.
			if (expressionText == null)
			{
				missingAttribute("action");
				expressionText = ".";
			}
			SchemaElement.XPathStaticContext xPathStaticContext = new SchemaElement.XPathStaticContext(this, getConfiguration());
			xPathStaticContext.setDefaultElementNamespace(defaultNamespace);
			xPathStaticContext.setNamespaceResolver(makeNamespaceContext());
			xPathStaticContext.setBaseURI(this.getBaseURI());
			// $value is declared before any expression is compiled, so both action and reverse can
			// refer to it, and the same variable is passed to each Assertion.
			XPathVariable xPathVariable = xPathStaticContext.declareVariable("", "value");
			XPathEvaluator xPathEvaluator = new XPathEvaluator(getSchema().getConfiguration());
			XPathExpression expression;
			try
			{
				xPathEvaluator.setStaticContext(xPathStaticContext);
				expression = xPathEvaluator.createExpression(expressionText);
			}
			catch (XPathException ex)
			{
				// A compile error is reported and the expression is replaced by a string literal;
				// if even that fails to compile, an AssertionError is thrown.
				error(ex.getMessage());
				try
				{
					expression = xPathEvaluator.createExpression("'*error*'");
				}
				catch (XPathException fallbackError)
				{
					string message = fallbackError.getMessage();
					throw new java.lang.AssertionError((object)message);
				}
			}
			action = new Assertion(getSchema().getConfiguration(), expression, xPathVariable, null, expressionText);
			action.setStaticContext(xPathStaticContext);
			expressionText = attributeList.getValue("", "reverse");
			if (expressionText != null)
			{
				try
				{
					expression = xPathEvaluator.createExpression(expressionText);
				}
				catch (XPathException ex)
				{
					error(ex.getMessage());
					try
					{
						expression = xPathEvaluator.createExpression("'*error*'");
					}
					catch (XPathException fallbackError)
					{
						string message = fallbackError.getMessage();
						throw new java.lang.AssertionError((object)message);
					}
				}
				reverseAction = new Assertion(getSchema().getConfiguration(), expression, xPathVariable, null, expressionText);
				reverseAction.setStaticContext(xPathStaticContext);
			}
			processId();
		}

		public virtual global::com.weldelia.ee.schema.Assertion getAction()
		{
			return action;
		}

		public virtual global::com.weldelia.ee.schema.Assertion getReverseAction()
		{
			return reverseAction;
		}
	}
}
