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

		/// <summary>
		/// Compiles the "action" expression and the optional "reverse" expression. Each becomes an
		/// Assertion with $value declared as a variable.
		/// </summary>
		public override void prepareAttributes()
		{
			AttributeCollection attributeList = getAttributeList();
			allowAttributes(attributeList, new string[4] { "action", "id", "reverse", "xpathDefaultNamespace" });
			// When the attribute is absent, the schema-wide setting is used. The special tokens
			// are then mapped to a real URI: the in-scope default namespace, the target namespace,
			// or no namespace.
			string text = attributeList.getValue("", "xpathDefaultNamespace");
			if (text == null)
			{
				text = getXSDSchema().getXPathDefaultNamespace();
			}
			if (text == "##defaultNamespace")
			{
				text = getURIForPrefix("", true);
			}
			else if (text == NAMESPACE_TARGET)
			{
				text = getXSDSchema().getTargetNamespace();
			}
			else if (text == NAMESPACE_LOCAL)
			{
				text = "";
			}
			string text2 = attributeList.getValue("", "action");
			// After reporting a missing action, an identity action is used so compilation can go
			// on.
			if (text2 == null)
			{
				missingAttribute("action");
				text2 = ".";
			}
			SchemaElement.XPathStaticContext xPathStaticContext = new SchemaElement.XPathStaticContext(this, getConfiguration());
			((IndependentContext)xPathStaticContext).setDefaultElementNamespace(text);
			xPathStaticContext.setNamespaceResolver(makeNamespaceContext());
			xPathStaticContext.setBaseURI(((NodeImpl)this).getBaseURI());
			XPathVariable xPathVariable = xPathStaticContext.declareVariable("", "value");
			XPathEvaluator xPathEvaluator = new XPathEvaluator((Configuration)((PreparedSchema)getSchema()).getConfiguration());
			XPathExpression expression;
			try
			{
				xPathEvaluator.setStaticContext(xPathStaticContext);
				expression = xPathEvaluator.createExpression(text2);
			}
			catch (XPathException ex)
			{
				error(ex.getMessage());
				try
				{
					expression = xPathEvaluator.createExpression("'*error*'");
				}
				catch (XPathException ex3)
				{
					string message = ex3.getMessage();
					throw new java.lang.AssertionError((object)message);
				}
			}
			action = new Assertion(((PreparedSchema)getSchema()).getConfiguration(), expression, xPathVariable, null, text2);
			action.setStaticContext(xPathStaticContext);
			// The reverse expression reuses the same static context and $value variable as the
			// action.
			text2 = attributeList.getValue("", "reverse");
			if (text2 != null)
			{
				try
				{
					expression = xPathEvaluator.createExpression(text2);
				}
				catch (XPathException ex4)
				{
					error(ex4.getMessage());
					try
					{
						expression = xPathEvaluator.createExpression("'*error*'");
					}
					catch (XPathException ex2)
					{
						string message2 = ex2.getMessage();
						throw new java.lang.AssertionError((object)message2);
					}
				}
				reverseAction = new Assertion(((PreparedSchema)getSchema()).getConfiguration(), expression, xPathVariable, null, text2);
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
