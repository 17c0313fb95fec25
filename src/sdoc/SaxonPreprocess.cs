using System;
using net.sf.saxon.sxpath;
using net.sf.saxon.tree;
using com.weldelia.schema;
namespace com.weldelia.sdoc
{
	/// <summary>* An extension element saxon:preprocess on a complex type declaration.
	/// The element is actually in no namespace, in Saxon 9.1 it was allowed in
	/// a variety of elements, but since 9.1.0.3 only on complexType.
	/// Syntax:
	/// &lt;saxon:preprocess
	/// xsl:xpath-default-namespace="##defaultNamespace|##targetNamespace|##local|uri"
	/// action="XPath expression"
	/// reverse="XPath expression"
	/// id="id">
	/// 	(xsd:annotation?)
	/// &lt;/saxon:preprocess>
	/// </summary>
	public class SaxonPreprocess : AnnotationParent
	{
		/// <summary>* Get the action expression
		/// </summary>
		public virtual Assertion getAction()
		{
			return action;
		}
		/// <summary>* Get the reverse expression
		/// </summary>
		public virtual Assertion getReverseAction()
		{
			return reverseAction;
		}
		private Assertion action;
		private Assertion reverseAction;
		
		/// <summary>* Create a saxon:preprocess element
		/// </summary>
		public SaxonPreprocess()
		{
			action = null;
			reverseAction = null;
		}
		
		/// <summary>* Process the attributes of this element
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if an attribute is invalid
		/// </exception>
		public override void  prepareAttributes()
		{
			
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			string[] permittedAtts0 = new string[]{"action", "id", "reverse", "xpathDefaultNamespace"};
			allowAttributes(atts, permittedAtts0);
			
			string xpathDefaultNamespace = atts.getValue("", "xpathDefaultNamespace");
			// With no attribute on the element, the schema-wide xpathDefaultNamespace setting
			// applies before the special tokens are expanded.
			if (xpathDefaultNamespace == null)
			{
				xpathDefaultNamespace = getXSDSchema().getXPathDefaultNamespace();
			}
			if ("##defaultNamespace".Equals(xpathDefaultNamespace))
			{
				// ##defaultNamespace means the namespace bound to the empty prefix in scope on
				// this element.
				xpathDefaultNamespace = getURIForPrefix("", true);
			}
			else if (NAMESPACE_TARGET.Equals(xpathDefaultNamespace))
			{
				xpathDefaultNamespace = getXSDSchema().getTargetNamespace();
			}
			else if (NAMESPACE_LOCAL.Equals(xpathDefaultNamespace))
			{
				xpathDefaultNamespace = "";
			}
			
			string actionAtt = atts.getValue("", "action");
			if (actionAtt == null)
			{
				// is recoverable
				missingAttribute("action");
				// "." stands in for a missing action, so compilation continues and the expression
				// yields its input unchanged.
				actionAtt = ".";
			}
			
			XPathStaticContext staticEnv = new XPathStaticContext(this, getConfiguration());
			
			staticEnv.setDefaultElementNamespace(xpathDefaultNamespace);
			staticEnv.setNamespaceResolver(makeNamespaceContext());
			staticEnv.setBaseURI(getBaseURI());
			
			// Compile an expression whose only values is a variable $value, which is bound on
			// execution of the assert action to the value being tested.
			XPathVariable var = staticEnv.declareVariable("", "value");
			XPathEvaluator exprEvaluator = new XPathEvaluator(
				getSchema().getConfiguration());
			XPathExpression expr;
			try
			{
				exprEvaluator.setStaticContext(staticEnv);
				expr = exprEvaluator.createExpression(actionAtt);
			}
			catch (net.sf.saxon.trans.XPathException err)
			{
				error(err.Message);
				//recovering by creating a fake expression that always succeeds.
				try
				{
					// The fallback is a string literal that cannot fail to compile, so any failure
					// here is treated as an internal assertion.
					expr = exprEvaluator.createExpression("'*error*'");
				}
				catch (net.sf.saxon.trans.XPathException err2)
				{
					string s = err2.Message;
					throw new java.lang.AssertionError(s);
				}
			}
			action = new Assertion(
				getSchema().getConfiguration(), expr, var, actionAtt);
			action.setStaticContext(staticEnv);
			
			
			
			// The reverse action is optional. If the attribute is absent, reverseAction stays
			// null.
			actionAtt = atts.getValue("", "reverse");
			if (actionAtt != null)
			{
				try
				{
					expr = exprEvaluator.createExpression(actionAtt);
				}
				catch (net.sf.saxon.trans.XPathException err)
				{
					error(err.Message);
					//recovering by using the same code as before..
					try
					{
						expr = exprEvaluator.createExpression("'*error*'");
					}
					catch (net.sf.saxon.trans.XPathException err2)
					{
						string s = err2.Message;
						throw new java.lang.AssertionError(s);
					}
				}
				reverseAction = new Assertion(
					getSchema().getConfiguration(), expr, var, actionAtt);
				reverseAction.setStaticContext(staticEnv);
			}
			
			processId();
		}
		
		
		[Serializable]
		internal sealed class XPathStaticContext:IndependentContext
		{
			public XPathStaticContext(SaxonPreprocess enclosing, net.sf.saxon.Configuration config):base(config)
			{
				InitBlock(enclosing);
			}
			private void  InitBlock(SaxonPreprocess enclosing)
			{
				this.act = enclosing;
			}

			internal SaxonPreprocess act;

			public override System.String getURIForPrefix(System.String prefix)
			{
				// Unlike the default lookup, an unknown prefix raises a compile-time
				// XPathException rather than returning null.
				System.String uri = act.getURIForPrefix(prefix, true);
				if (uri == null)
					throw new net.sf.saxon.trans.XPathException("Prefix " + prefix + " has not been declared");
				return uri;
			}

            [IKVM.Attributes.HideFromJava]
            protected XPathStaticContext(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context):base(info, context)
            {
            }
		}
	}
}
