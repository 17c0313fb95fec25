/*
 * Compiles the test of an assert schema element into an Assertion, read back through getAssertion.
 * prepareAttributes reports an error when the schema compiler's language version is 10. It then
 * works out the XPath default namespace, declares $value and every global schema parameter in one
 * static context, compiles the test, and attaches an optional message. Compile errors are reported
 * and replaced by a fallback expression so that the Assertion can still be built.
 */
namespace com.weldelia.schema.sdoc
{
	using ByteCodeHelper = IKVM.Runtime.ByteCodeHelper;
	using IKVM.Attributes;
	
	using com.weldelia.config;
	
	using Configuration = net.sf.saxon.Configuration;
	
	using GlobalParam = net.sf.saxon.expr.instruct.GlobalParam;
	using Literal = net.sf.saxon.expr.Literal;
	
	using AttributeCollection = net.sf.saxon.om.AttributeCollection;
	using FingerprintedQName = net.sf.saxon.om.FingerprintedQName;
	using GroundedValue = net.sf.saxon.om.GroundedValue;
	using NodeName = net.sf.saxon.om.NodeName;
	
	using linked = net.sf.saxon.tree.linked;
	
	using IndependentContext = net.sf.saxon.sxpath.IndependentContext;
	using XPathEvaluator = net.sf.saxon.sxpath.XPathEvaluator;
	using XPathExpression = net.sf.saxon.sxpath.XPathExpression;
	using XPathVariable = net.sf.saxon.sxpath.XPathVariable;
	
	using XPathException = net.sf.saxon.trans.XPathException;
	
	using SchemaException = net.sf.saxon.type.SchemaException;
	
	using HashMap = java.util.HashMap;
	using Iterator = java.util.Iterator;
	using Map = java.util.Map;
	
	public class XSDAssert : AnnotationParent
	{
		[LineNumberTable(new byte[]{159, 175, 232, 59, 231, 70})]
		public XSDAssert()
		{
			this.assertion = null;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{159, 185, 116, 139, 103, 127, 0, 200, 113, 99, 140, 109, 111, 109, 110, 109, 230, 69, 113, 99, 107, 166, 110, 104, 109, 173, 179, 103, 127, 10, 112, 115, 105, 113, 162, 146, 105, 254, 74, 226, 56, 98, 173, 191, 3, 2, 98, 210, 125, 173, 114, 173, 102})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes()
		{
			SchemaElement.XPathStaticContext staticContext;
			// The language-version check comes before any attribute handling, so a version problem
			// is reported ahead of attribute errors.
			if (getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
			{
				error("The xs:assert element requires XSD 1.1 to be enabled");
			}
			AttributeCollection atts = getAttributeList();
			System.String[] allowed = new System.String[]{"id", "test", "xpathDefaultNamespace"};
			allowAttributes(atts, allowed);
			System.String defaultNS = atts.getValue("", "xpathDefaultNamespace");
			if (defaultNS == null)
			{
				defaultNS = getXSDSchema().getXPathDefaultNamespace();
			}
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
			System.String codeAtt = atts.getValue("", "test");
			// A missing test is reported and replaced by the context-item expression, so the
			// Assertion can still be built.
			if (codeAtt == null)
			{
				missingAttribute("test");
				codeAtt = ".";
			}
			staticContext = new SchemaElement.XPathStaticContext(this, getConfiguration());
			((IndependentContext) staticContext).setDefaultElementNamespace(defaultNS);
			staticContext.setNamespaceResolver(makeNamespaceContext());
			staticContext.setBaseURI(getBaseURI());
			// $value and the global parameters share one static context. The parameters also go
			// into a map keyed by QName, and each parameter's select expression must be a Literal
			// for its default value to be read.
			XPathVariable var = staticContext.declareVariable("", "value");
			Map parameters = new HashMap();
			for (Iterator iter = getXSDSchema().getGlobalParams().iterator(); iter.hasNext(); )
			{
				GlobalParam gp;
				XPathVariable gpvar;
				GroundedValue val;
				gp = (GlobalParam) iter.next();
				gpvar = staticContext.declareVariable(gp.getVariableQName());
				val = ((Literal) gp.getSelectExpression()).getValue();
				gpvar.setDefaultValue(val);
				parameters.put(gp.getVariableQName(), gpvar);
			}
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
				// A test that fails to compile is reported and replaced by false(), so the
				// fallback assertion yields false for every value. An AssertionError is thrown
				// only if that constant cannot be compiled.
				try
				{
					exp = xpe.createExpression("false()");
				}
				catch (XPathException err2)
				{
					XPathException err0 = err2;
					throw new java.lang.AssertionError(java.lang.Throwable.instancehelper_getMessage(err0));
				}
			}
			// Unlike the preprocess expressions, this passes the parameter map, tying the declared
			// parameter variables to this Assertion.
			assertion = new Assertion(getSchema().getConfiguration(), exp, var, parameters, codeAtt);
			assertion.setStaticContext(staticContext);
			// The message comes from an attribute named message in the Saxon namespace, not from a
			// no-namespace attribute; when it is absent, null is passed to setMessage.
			System.String message = atts.getValue("http://saxon.sf.net/", "message");
			assertion.setMessage(message);
			processId();
		}

        public virtual Assertion getAssertion()
        {
            return assertion;
        }

		/// <summary>
		/// Null until prepareAttributes runs.
		/// </summary>
		private Assertion assertion;
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public static void  TriggerAssertInit()
		{
		}
	}
}
