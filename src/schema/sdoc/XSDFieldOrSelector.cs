/*
 * Turns a field or selector element of a schema identity constraint into an IdentityField or
 * IdentitySelector that holds a compiled selection pattern. prepareAttributes works out the XPath
 * default namespace and parses the xpath attribute. It then builds the pattern with
 * StreamingPatternMaker when the schema allows the "id-xpath-syntax" extension, and with
 * SelectionParser otherwise. The two getters give typed access to the single stored object.
 */
using System;

using com.weldelia.stream;

using IKVM.Runtime;

using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using System.Runtime.CompilerServices;
using java.lang;

namespace com.weldelia.schema.sdoc
{

	public class XSDFieldOrSelector : AnnotationParent
	{

		/// <summary>
		/// Returns null until prepareAttributes has run, or when the stored object is a selector.
		/// </summary>
		public virtual IdentityField getIdentityField()
		{
			if (fieldOrSelector is IdentityField)
			{
				return (IdentityField)fieldOrSelector;
			}
			else
			{
				return null;
			}
		}

		public virtual IdentitySelector getIdentitySelector()
		{
			if (fieldOrSelector is IdentitySelector)
			{
				return (IdentitySelector)fieldOrSelector;
			}
			else
			{
				return null;
			}
		}


		//
		// A reference to a field or selector element in an XML Schema document.
		//

		private SchemaStructure fieldOrSelector;

		public XSDFieldOrSelector() :
			base()
		{
      fieldOrSelector = null;
		}

		// 
		// Prepare the attributes of a field or selector element
		// @throws net.sf.saxon.type.SchemaException if the schema for schemas is invalid
		public override void prepareAttributes()
		{
			// Any local name other than "field" is handled as a selector.
			bool isField = getLocalPart().Equals("field");
			AttributeCollection atts = getAttributeList();
			System.String[] allowed = new System.String[]{"id", "xpath", "xpathDefaultNamespace"};

            allowAttributes(atts, allowed);

				System.String defaultNS = atts.getValue("", "xpathDefaultNamespace");
				// The element's own attribute takes precedence over the schema-wide default.
				if (defaultNS == null)
				{
					defaultNS = getXSDSchema().getXPathDefaultNamespace();
				}
				if (defaultNS != null)
				{
					// "##defaultNamespace" becomes the namespace bound to the empty prefix, and
					// the two constants become the target namespace or no namespace; any other
					// value is used as it stands.
					if (defaultNS.Equals("##defaultNamespace"))
					{
						defaultNS = getURIForPrefix("", true);
					}
					else if (defaultNS.Equals(NAMESPACE_TARGET))
					{
						defaultNS = getXSDSchema().getTargetNamespace();
					}
					else if (defaultNS.Equals(NAMESPACE_LOCAL))
					{
						defaultNS = "";
					}
				}
				else
				{
					defaultNS = "";
				}
				System.String xpath = atts.getValue("", "xpath");

				if (xpath == null)
				{
					missingAttribute("xpath");
					// After the error is reported, "." lets processing continue so that an object
					// is still built.
					xpath = ".";
				}

				XPathStaticContext env = new XPathStaticContext(this, getConfiguration());

				env.setDefaultElementNamespace(defaultNS);

				net.sf.saxon.expr.Expression expr;
				Pattern pattern;


				try
				{
					ExpressionParser parser = new ExpressionParser();

					// The parsed expression is also kept as the field's equivalent expression.
					expr = parser.parse(xpath, 0, 0, 0, env);

					bool streamableSelectors = getXSDSchema().getAllowedExtensions().contains("id-xpath-syntax");
					if (streamableSelectors)
					{
						java.util.ArrayList reasons = new java.util.ArrayList();
						pattern = StreamingPatternMaker.makeStreamingPattern(expr, getConfiguration(), reasons);
						// Only the first collected reason becomes the error message.
						if (!reasons.isEmpty())
						{
							System.String reason = (System.String)reasons.get(0);
							throw new net.sf.saxon.trans.XPathException(reason);
						}
					}
					else
					pattern = new SelectionParser().parseSelector(xpath, env, isField);
				}
				catch (net.sf.saxon.trans.XPathException e)
				{
					// On a parse failure the pattern falls back to one built on ErrorType with an
					// empty sequence, so that construction still completes.
					error(e.Message);
					pattern = new ItemTypePattern(ErrorType.getInstance());
					expr = Literal.makeEmptySequence();
				}


				processId();
				if (isField)
				{
					fieldOrSelector = new IdentityField(xpath);
					fieldOrSelector.setLocator(this);
					getIdentityField().setSelection(pattern);
					getIdentityField().setEquivalentExpression(expr);
					getIdentityField().setNamespaceContext(makeNamespaceContext());
					getIdentityField().setXPathDefaultNamespace(defaultNS);
				}
				else
				{
					fieldOrSelector = new IdentitySelector(xpath);
					fieldOrSelector.setLocator(this);
					// Unlike a field, a selector receives no equivalent expression.
					getIdentitySelector().setSelection(pattern);
					getIdentitySelector().setNamespaceContext(makeNamespaceContext());
					getIdentitySelector().setXPathDefaultNamespace(defaultNS);
				}
		}

	}
}
