/*
 * Compiles the XPath expressions of a preprocess schema element into Assertion objects, which
 * callers read back through getAction and getReverseAction. prepareAttributes works out the
 * default element namespace for XPath. It then builds one static context that declares a variable
 * named value, and compiles the required action attribute and the optional reverse attribute with
 * the same evaluator and context. Invalid expressions are reported and replaced so that processing
 * can go on. Both getters return null until prepareAttributes has run, and reverseAction stays
 * null when there is no reverse attribute.
 */
namespace com.weldelia.schema.sdoc
{
	using ByteCodeHelper = IKVM.Runtime.ByteCodeHelper;
	using IKVM.Attributes;
	
	using com.weldelia.config;
	
	using Configuration = net.sf.saxon.Configuration;
	
	using IndependentContext = net.sf.saxon.sxpath.IndependentContext;
	using XPathEvaluator = net.sf.saxon.sxpath.XPathEvaluator;
	using XPathExpression = net.sf.saxon.sxpath.XPathExpression;
	using XPathVariable = net.sf.saxon.sxpath.XPathVariable;
	
	using XPathException = net.sf.saxon.trans.XPathException;
	
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	
	using SchemaException = net.sf.saxon.type.SchemaException;
	
	public class SaxonPreprocess : AnnotationParent
	{
		[LineNumberTable(new byte[]{159, 185, 232, 53, 231, 70, 231, 70})]
		public SaxonPreprocess()
		{
			this.action = null;
			this.reverseAction = null;
		}
		
		[LineNumberTable(new byte[]{3, 103, 127, 8, 200, 113, 99, 140, 109, 111, 109, 110, 109, 230, 69, 113, 99, 107, 166, 110, 104, 109, 173, 147, 146, 105, 254, 74, 226, 56, 98, 173, 191, 3, 2, 98, 210, 124, 205, 113, 230, 77, 254, 74, 226, 56, 98, 173, 191, 3, 2, 98, 210, 124, 237, 69, 102})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes()
		{
			SchemaElement.XPathStaticContext staticContext;
			AttributeCollection atts = getAttributeList();
			System.String[] allowed = new System.String[]{"action", "id", "reverse", "xpathDefaultNamespace"};
			allowAttributes(atts, allowed);
			// An explicit xpathDefaultNamespace attribute wins; otherwise the schema-wide setting
			// is used, and either may still be one of the special tokens handled next.
			System.String defaultNS = atts.getValue("", "xpathDefaultNamespace");
			if (defaultNS == null)
			{
				defaultNS = getXSDSchema().getXPathDefaultNamespace();
			}
			// Tokens become real namespace values: ##defaultNamespace becomes the URI bound to the
			// empty prefix, the NAMESPACE_TARGET token becomes the schema's target namespace, and
			// the NAMESPACE_LOCAL token becomes the empty string. Any other value is used
			// unchanged as a URI.
			if (java.lang.String.instancehelper_equals(defaultNS, "##defaultNamespace"))
			{
				defaultNS = getURIForPrefix("", true);
			}
			else if (java.lang.String.instancehelper_equals(defaultNS, NAMESPACE_TARGET))
			{
				defaultNS = getXSDSchema().getTargetNamespace();
			}
			else if (java.lang.String.instancehelper_equals(defaultNS, NAMESPACE_LOCAL))
			{
				defaultNS = "";
			}
			System.String codeAtt = atts.getValue("", "action");
			// A missing action is reported and then replaced by the context-item expression, so an
			// Assertion can still be built and action is not left null.
			if (codeAtt == null)
			{
				missingAttribute("action");
				codeAtt = ".";
			}
			staticContext = new SchemaElement.XPathStaticContext(this, getConfiguration());
			((IndependentContext) staticContext).setDefaultElementNamespace(defaultNS);
			staticContext.setNamespaceResolver(makeNamespaceContext());
			staticContext.setBaseURI(getBaseURI());
			// Expressions refer to the value being processed as $value, and this one variable
			// object is passed to both the action and the reverse Assertion.
			XPathVariable var = staticContext.declareVariable("", "value");
			XPathEvaluator xpe = new XPathEvaluator(getSchema().getConfiguration());
			XPathExpression exp;
			try
			{
				xpe.setStaticContext(staticContext);
				exp = xpe.createExpression(codeAtt);
			}
			catch (XPathException err1)
			{
				XPathException err = err1;
				error(java.lang.Throwable.instancehelper_getMessage(err));
				// After the compile error is reported, a constant string literal is compiled in
				// its place; if even that constant fails to compile, the evaluator itself is
				// unusable, so an AssertionError is thrown.
				try
				{
					exp = xpe.createExpression("'*error*'");
				}
				catch (XPathException err2)
				{
					XPathException err0 = err2;
					throw new java.lang.AssertionError(java.lang.Throwable.instancehelper_getMessage(err0));
				}
			}
			// A null parameter map is passed and no global schema parameters are declared in this
			// static context, unlike the test of an assert element.
			action = new Assertion(getSchema().getConfiguration(), exp, var, null, codeAtt);
			action.setStaticContext(staticContext);
			codeAtt = atts.getValue("", "reverse");
			if (codeAtt != null)
			{
				// The reverse expression reuses xpe, whose static context was already set for the
				// action, and falls back in the same way on a compile error.
				try
				{
					exp = xpe.createExpression(codeAtt);
				}
				catch (XPathException err1)
				{
					XPathException err1_1 = err1;
					error(java.lang.Throwable.instancehelper_getMessage(err1_1));
					try
					{
						exp = xpe.createExpression("'*error*'");
					}
					catch (XPathException err2)
					{
						XPathException err0 = err2;
						throw new java.lang.AssertionError(java.lang.Throwable.instancehelper_getMessage(err0));
					}
				}
				reverseAction = new Assertion(getSchema().getConfiguration(), exp, var, null, codeAtt);
				reverseAction.setStaticContext(staticContext);
			}
			processId();
		}

        public virtual Assertion getAction()
        {
            return action;
        }

        public virtual Assertion getReverseAction()
        {
            return reverseAction;
        }

		private Assertion action;
		private Assertion reverseAction;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public static void  TriggerPreprocessInit()
		{
		}
	}
}
