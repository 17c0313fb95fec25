/*
 * Builds the TypeAlternative for a type-alternative schema element: an optional test expression
 * plus the type that goes with it. prepareAttributes works out the XPath default namespace,
 * compiles the test with every global schema parameter declared as a variable, and records the
 * type named by the type attribute. validate checks the child sequence against the static state
 * tables and reports an inline type child that clashes with a type attribute. postValidate then
 * points the type reference at an inline type definition. All three methods share the alternative
 * field, so prepareAttributes must run first, and validate sees only the attribute's reference if
 * it runs before postValidate.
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
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeName = net.sf.saxon.om.NodeName;
	
	using linked = net.sf.saxon.tree.linked;
	using iter = net.sf.saxon.tree.iter;
	
	using IndependentContext = net.sf.saxon.sxpath.IndependentContext;
	using XPathEvaluator = net.sf.saxon.sxpath.XPathEvaluator;
	using XPathExpression = net.sf.saxon.sxpath.XPathExpression;
	using XPathVariable = net.sf.saxon.sxpath.XPathVariable;
	
	using XPathException = net.sf.saxon.trans.XPathException;
	
	using ComplexType = net.sf.saxon.type.ComplexType;
	using SchemaException = net.sf.saxon.type.SchemaException;
	using SchemaType = net.sf.saxon.type.SchemaType;
	using SimpleType = net.sf.saxon.type.SimpleType;
	
	using HashMap = java.util.HashMap;
	using Iterator = java.util.Iterator;
	using Map = java.util.Map;
	
	using SourceLocator = javax.xml.transform.SourceLocator;
	
	public class XSDAlternative : AnnotationParent
	{
		[LineNumberTable(new byte[]{159, 176, 232, 59, 231, 70})]
		public XSDAlternative()
		{
			this.alternative = null;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{159, 187, 103, 127, 8, 200, 113, 99, 140, 109, 111, 109, 110, 109, 230, 69, 177, 99, 103, 102, 110, 104, 173, 127, 10, 112, 115, 105, 113, 130, 146, 105, 254, 73, 226, 57, 98, 141, 185, 2, 225, 70, 109, 112, 108, 113, 108, 113, 173, 114, 167, 107, 146, 159, 12, 191, 10, 2, 98, 237, 69, 102})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes()
		{
			SchemaElement.XPathStaticContext staticContext;
			AttributeCollection atts = getAttributeList();
			System.String[] allowed = new System.String[]{"id", "test", "type", "xpathDefaultNamespace"};
			allowAttributes(atts, allowed);
			// Resolved as for the other XPath-bearing elements: the attribute first, then the
			// schema default, then the special tokens, which are mapped to a URI or to no
			// namespace.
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
			// When test is absent, expr stays null, no static context is built and the parameter
			// map stays empty, but the TypeAlternative is still created with these values.
			XPathExpression expr = null;
			Map parameters = new HashMap();
			if (codeAtt != null)
			{
				staticContext = new SchemaElement.XPathStaticContext(this, getConfiguration());
				((IndependentContext) staticContext).setDefaultElementNamespace(defaultNS);
				staticContext.setBaseURI(getBaseURI());
				// Each global schema parameter becomes a variable in the static context, with its
				// default taken from the parameter's select expression, which must be a Literal or
				// the cast fails. The same variables, keyed by QName, are later handed to the
				// TypeAlternative through setParameters.
				for (Iterator iter = getXSDSchema().getGlobalParams().iterator(); iter.hasNext(); )
				{
					GlobalParam gp;
					XPathVariable var;
					GroundedValue val;
					gp = (GlobalParam) iter.next();
					var = staticContext.declareVariable(gp.getVariableQName());
					val = ((Literal) gp.getSelectExpression()).getValue();
					var.setDefaultValue(val);
					parameters.put(gp.getVariableQName(), var);
				}
				XPathEvaluator xpe = new XPathEvaluator(getSchema().getConfiguration());
				try
				{
					xpe.setStaticContext(staticContext);
					expr = xpe.createExpression(codeAtt);
				}
				catch (XPathException err1)
				{
					XPathException err = err1;
					error(java.lang.Throwable.instancehelper_getMessage(err));
					// A test that fails to compile is reported and replaced by false(), a fallback
					// that evaluates to false for every input.
					try
					{
						expr = xpe.createExpression("false()");
					}
					catch (XPathException err2)
					{
					}
				}
			}
			EnterpriseConfiguration config = getSchema().getConfiguration();
			// The original test text is kept alongside the compiled expression, and this element
			// serves as the alternative's locator.
			alternative = new TypeAlternative(config, expr, codeAtt);
			alternative.setLocator(this);
			alternative.setNamespaceContext(makeNamespaceContext());
			alternative.setDefaultElementNamespace(defaultNS);
			alternative.setBaseURI(getBaseURI());
			alternative.setParameters(parameters);
			System.String typeAtt = atts.getValue("", "type");
			if (typeAtt != null)
			{
				try
				{
					// The type name is resolved to a fingerprint; a name that cannot be resolved
					// raises SchemaException, which is reported below and leaves the alternative
					// without a type reference.
					int typeCode = getFingerprint(typeAtt, false);
					// These two fingerprints are reported as unusable for an element type; the
					// type reference is still built and set after the error call.
					if (typeCode == 632 || typeCode == 630)
					{
						error("Type " + typeAtt + " cannot be used as an element type");
					}
					TypeReference tref = new TypeReference(typeCode, config, this);
					alternative.setTypeReference(tref);
				}
				catch (SchemaException err1)
				{
					SchemaException err = err1;
					error(java.lang.Throwable.instancehelper_getMessage(err));
				}
			}
			processId();
		}
		
		/// <summary>
		/// All three states in the transition tables count as end states, so this predicate accepts
		/// the children ending after any allowed prefix, including no children at all.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 0 || state == 1 || state == 2;
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{78, 113, 136, 103, 99, 133, 103, 159, 6, 194, 109, 242, 69, 109, 240, 69, 101})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  validate(SchemaCompiler compiler)
		{
			// The whole child sequence is checked against the state tables before each child is
			// looked at on its own.
			checkContentModel(stateTerms, stateTargets, false);
			iter.AxisIterator kids = iterateAxis((byte) 3);
			while (true)
			{
				NodeInfo child = kids.next();
				if (child == null)
					break;
				int fingerprint = child.getFingerprint();
				// The two cases are the children that the messages call simpleType and
				// complexType. In this class, a type reference at this point can only have come
				// from the type attribute, because postValidate sets the inline references later.
				switch (fingerprint)
				{
					
					case 621: 
						if (alternative.getTypeReference() != null)
						{
							mutuallyExclusiveElementAndAttribute("simpleType", "type");
						}
						break;
					
					
					case 588: 
						if (alternative.getTypeReference() != null)
						{
							mutuallyExclusiveElementAndAttribute("complexType", "type");
						}
						break;
					}
			}
			
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]{160, 71, 108, 136, 109, 103, 157, 109, 117, 105, 109, 120, 162, 109, 117, 105, 109, 120, 162, 133})]
		[Throws(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  postValidate(SchemaCompiler compiler)
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration) getConfiguration();
			iter.AxisIterator kids = iterateAxis((byte) 3);
			while (true)
			{
				NodeInfo child;
				if ((child = kids.next()) == null)
					break;
				int fingerprint = child.getFingerprint();
				switch (fingerprint)
				{
					
					case 621: 
					{
						// An inline simple type gets a reference whose target is set directly to
						// its definition, replacing any reference from the type attribute. The
						// type is then marked as contained in the parent element, which must be an
						// XSDElement or the cast fails.
						XSDSimpleType s = (XSDSimpleType) child;
						SimpleTypeDefinition target = s.getSimpleTypeDefinition();
						TypeReference tref = new TypeReference(target.getFingerprint(), config, s);
						tref.setTarget(target);
						alternative.setTypeReference(tref);
						target.setContainingDeclaration(((XSDElement) getParent()).getElementNameCode(), true);
						break;
					}
					
					
					case 588: 
					{
						// An inline complex type is handled the same way; if both kinds of inline
						// child are present, the one visited last supplies the final reference.
						XSDComplexType cd = (XSDComplexType) child;
						UserComplexType target = cd.getComplexType();
						TypeReference tref = new TypeReference(target.getFingerprint(), config, cd);
						tref.setTarget(target);
						alternative.setTypeReference(tref);
						target.setContainingDeclaration(((XSDElement) getParent()).getElementNameCode(), true);
						break;
					}
					}
			}
			
		}
		
		public virtual TypeAlternative getTypeAlternative()
		{
			return alternative;
		}

		/// <summary>
		/// Built by prepareAttributes and read by validate, postValidate and getTypeAlternative;
		/// null until prepareAttributes runs.
		/// </summary>
		private TypeAlternative alternative;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state0terms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state0targets;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state1terms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state1targets;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state2terms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state2targets;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTerms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTargets;
		[LineNumberTable(new byte[]{159, 102, 69, 127, 4, 151, 123, 147, 107, 139, 159, 4})]
		static XSDAlternative()
		{
			state0terms = new int[]{578, 621, 588};
			state0targets = new int[]{1, 2, 2};
			state1terms = new int[]{621, 588};
			state1targets = new int[]{2, 2};
			state2terms = new int[0];
			state2targets = new int[0];
			stateTerms = new int[][]{state0terms, state1terms, state2terms};
			stateTargets = new int[][]{state0targets, state1targets, state2targets};
		}
		
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[System.Runtime.CompilerServices.SpecialName]
		public static void  TriggerAlternativeInit()
		{
		}
	}
}
