/*
 * Turns an xs:alternative element into a TypeAlternative. prepareAttributes resolves the XPath
 * default namespace, compiles the test expression with the schema's global parameters as
 * variables, and records any type attribute. validate checks the children against a small state
 * table and forbids an inline type alongside the type attribute. postValidate then points the type
 * reference at the inline simpleType or complexType. The field alternative is shared across these
 * steps, so prepareAttributes must run before the other two, which otherwise dereference null.
 */
using System;
using com.weldelia.config;
using com.weldelia.ee.schema;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.om;
using net.sf.saxon.sxpath;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc
{
	public class XSDAlternative : AnnotationParent
	{
		
		/// <summary>
		/// Stays null until prepareAttributes runs, so getTypeAlternative returns null before then.
		/// </summary>
		private TypeAlternative alternative = null;

		public XSDAlternative()
		{
		}

		public override void prepareAttributes()
		{
			AttributeCollection atts = getAttributeList();
			string[] legal = new string[]
			{
				"id",
				"test",
				"type",
				"xpathDefaultNamespace"
			};
			allowAttributes(atts, legal);
			// An explicit attribute takes precedence over the schema-level setting, and the
			// special tokens are then mapped to a real URI: the target token becomes the schema's
			// target namespace and the local token becomes the empty string.
			string xPathDefaultNamespace = atts.getValue("", "xpathDefaultNamespace");
			if (xPathDefaultNamespace == null)
			{
				xPathDefaultNamespace = getXSDSchema().getXPathDefaultNamespace();
			}
			if ("##defaultNamespace".Equals(xPathDefaultNamespace))
			{
				xPathDefaultNamespace = getURIForPrefix("", true);
			}
			else if (NAMESPACE_TARGET.Equals(xPathDefaultNamespace))
			{
				xPathDefaultNamespace = getXSDSchema().getTargetNamespace();
			}
			else if (NAMESPACE_LOCAL.Equals(xPathDefaultNamespace))
			{
				xPathDefaultNamespace = "";
			}
			string test = atts.getValue("", "test");
			XPathExpression expression = null;
			// Filled only when a test is present; it maps each global parameter name to its
			// declared variable and is handed to the alternative even when empty.
			java.util.HashMap parameters = new java.util.HashMap();
			if (test != null)
			{
				SchemaElement.XPathStaticContext env = new SchemaElement.XPathStaticContext(this, getConfiguration());
				env.setDefaultElementNamespace(xPathDefaultNamespace);
				env.setBaseURI(getBaseURI());
				// Level 31 is used only when the schema allows the any-xpath-version extension;
				// otherwise the test is compiled at level 20.
				env.setXPathLanguageLevel(!getXSDSchema().getAllowedExtensions().contains("any-xpath-version") ? 20 : 31);
				java.util.Iterator iter = getXSDSchema().getGlobalParams().iterator();
				while (iter.hasNext())
				{
					GlobalParam param = (GlobalParam)iter.next();
					XPathVariable var = env.declareVariable(param.getVariableQName());
					net.sf.saxon.om.GroundedValue val
						= ((Literal)param.getSelectExpression()).getValue();
					var.setDefaultValue(val);
					parameters.put(param.getVariableQName(), var);
				}

				XPathEvaluator evaluator
					= new XPathEvaluator(
						getSchema().getConfiguration());
				try
				{
					evaluator.setStaticContext(env);
					expression = evaluator.createExpression(test);
				}
				catch (XPathException err)
				{
					// A compile failure is reported and replaced by false(), so the alternative
					// never matches; if even that fails, expression stays null.
					error(err.getMessage());
					try
					{
						expression = evaluator.createExpression("false()");
					}
					catch (XPathException)
					{
					}
				}
			}
			EnterpriseConfiguration config = getSchema().getConfiguration();
			// The test text is stored as written beside the compiled expression; with no test
			// attribute both are null.
			alternative = new TypeAlternative(config, expression, test);
			alternative.setLocator(this);
			alternative.setNamespaceContext(makeNamespaceContext());
			alternative.setDefaultElementNamespace(xPathDefaultNamespace);
			alternative.setBaseURI(getBaseURI());
			alternative.setParameters(parameters);
			string type = atts.getValue("", "type");
			if (type != null)
			{
				try
				{
					// For these two fingerprints an error is reported but the reference is still
					// set, so processing continues; a name that cannot be resolved raises
					// SchemaException, which is reported and leaves no type reference.
					int typeFingerprint = getFingerprint(type, 0);
					if (typeFingerprint == 632 || typeFingerprint == 630)
					{
						error("Type " + type + " cannot be used as an element type");
					}
					alternative.setTypeReference(new TypeReference(typeFingerprint, config, this));
				}
				catch (SchemaException err)
				{
					error(err.getMessage());
				}
			}
			processId();
		}

		public override void validate(SchemaCompiler compiler)
		{
			// Every state is final, so the check accepts no children, an annotation alone, or an
			// optional annotation followed by one inline type; a second inline type has no
			// transition.
			checkContentModel(XSDAlternative.stateTerms, XSDAlternative.stateTargets, false);
			AxisIterator kids = iterateAxis((byte)3);
			while (true)
			{
				NodeImpl kid;
				var next = kids.next();
				if (next == null)
					break;
				kid = (NodeImpl)(object)next;
				switch (kid.getFingerprint())
				{
					case StandardNames.XS_ANNOTATION:
						continue;
					case StandardNames.XS_COMPLEX_TYPE:
						// At this point only the type attribute can have set the reference, since
						// postValidate has not yet installed any inline type.
						if (alternative.getTypeReference() != null)
						{
							mutuallyExclusiveElementAndAttribute("complexType", "type");
						}

						break;
					case StandardNames.XS_SIMPLE_TYPE:
						if (alternative.getTypeReference() != null)
						{
							mutuallyExclusiveElementAndAttribute("simpleType", "type");
						}

						break;
				}
			}
		}

		protected internal override bool isFinalState(int state)
		{
			// Accepting all three states makes every prefix of the content model a complete, valid
			// content.
			return state == 0 || state == 1 || state == 2;
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			EnterpriseConfiguration config = (EnterpriseConfiguration)getConfiguration();
			AxisIterator kids = iterateAxis((byte)3);
			while (true)
			{
				NodeImpl kid;
				var next = kids.next();
				if (next == null)
					break;
				kid = (NodeImpl)(object)next;

				int fingerprint = kid.getFingerprint();
				// Builds a reference already bound to the inline type, overwriting any reference
				// from the type attribute; the parent is cast to XSDElement, and its declaration
				// becomes the type's containing declaration.
				if (fingerprint == StandardNames.XS_COMPLEX_TYPE)
				{
					UserComplexType type = ((XSDComplexType)kid).getComplexType();
					TypeReference reference = new TypeReference(type.getFingerprint(), config, kid);
					reference.setTarget(type);
					alternative.setTypeReference(reference);
					type.setContainingDeclaration(((XSDElement)getParent()).getElementDeclaration().getComponentName(), true);
				}
				else if (fingerprint == StandardNames.XS_SIMPLE_TYPE)
				{
					SimpleTypeDefinition type = ((XSDSimpleType)kid).getSimpleTypeDefinition();
					TypeReference reference = new TypeReference(type.getFingerprint(), config, kid);
					reference.setTarget(type);
					alternative.setTypeReference(reference);
					type.setContainingDeclaration(((XSDElement)getParent()).getElementDeclaration().getComponentName(), true);
				}
			}
		}

		public virtual TypeAlternative getTypeAlternative()
		{
			return alternative;
		}

		/// <summary>
		/// State table: in state 0, an annotation moves to state 1 and a simpleType or complexType to
		/// state 2; state 1 accepts only a simpleType or complexType; state 2 accepts nothing, so at
		/// most one inline type follows an optional annotation.
		/// </summary>
		static XSDAlternative()
		{
			int[] terms0 = new int[3];
			terms0[0] = StandardNames.XS_ANNOTATION;
			terms0[1] = StandardNames.XS_SIMPLE_TYPE;
			terms0[2] = StandardNames.XS_COMPLEX_TYPE;
			XSDAlternative.state0terms = terms0;
			XSDAlternative.state0targets = new int[]
			{
				1,
				2,
				2
			};
			int[] terms1 = new int[2];
			terms1[0] = StandardNames.XS_SIMPLE_TYPE;
			terms1[1] = StandardNames.XS_COMPLEX_TYPE;
			XSDAlternative.state1terms = terms1;
			XSDAlternative.state1targets = new int[]
			{
				2,
				2
			};
			XSDAlternative.state2terms = new int[0];
			XSDAlternative.state2targets = new int[0];
			XSDAlternative.stateTerms = new int[][]
			{
				XSDAlternative.state0terms,
				XSDAlternative.state1terms,
				XSDAlternative.state2terms
			};
			XSDAlternative.stateTargets = new int[][]
			{
				XSDAlternative.state0targets,
				XSDAlternative.state1targets,
				XSDAlternative.state2targets
			};
		}

		
		private static int[] state0terms;

		private static int[] state0targets;

		private static int[] state1terms;

		private static int[] state1targets;

		private static int[] state2terms;

		private static int[] state2targets;

		/// <summary>
		/// stateTerms[i] and stateTargets[i] are parallel arrays: the j-th fingerprint accepted in
		/// state i moves to state stateTargets[i][j]. For example, simpleType is index 1 in state 0
		/// and moves to state 2.
		/// </summary>
		private static int[][] stateTerms;

		private static int[][] stateTargets;
	}
}
