/*
 * Handles a simple-content restriction element. prepareAttributes finds the enclosing complex type
 * and marks it as a restriction. It creates an anonymous SimpleTypeDefinition, adds it to the
 * schema, links it to the complex type as the simple content type, and resolves the required base
 * attribute. validate checks the children against a seven-state table and, when no simpleType
 * child is present, gives the anonymous type the complex type's base. postValidate then sends
 * facets and a nested simple type to the anonymous type, and attribute parts and plain assertions
 * to the complex type.
 */
using System;
using javax.xml.transform;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using System.Runtime.CompilerServices;
using net.sf.saxon.z;
using com.weldelia.config;
using com.weldelia.schema;
using IKVM.Runtime;

namespace com.weldelia.schema.sdoc
{
	
	public class XSDSimpleContentRestriction:SchemaElement
	{
		/// <summary>
		/// Both fields are set in prepareAttributes; both stay null if the containing-type lookup
		/// throws, because the method returns before the simple type is created.
		/// </summary>
		private UserComplexType complexType;
		private SimpleTypeDefinition simpleTypeDef;
		public override void  prepareAttributes()
		{
			// Fetched first so the anonymous type can be added to this schema once it is built.
			SingleNamespaceSchema schema = getSchema();
			try
			{
				complexType = getContainingComplexType();
			}
			catch (SchemaException e)
			{
				((javax.xml.transform.TransformerException) e).setLocator(this);
				error(e);
				return ;
			}
			complexType.setDerivationMethodName("restriction");
			complexType.setRestriction(true);
			// The anonymous simple type is created before any child is seen, so validate and
			// postValidate have a target for facets and for its base reference.
			simpleTypeDef = new SimpleTypeDefinition((EnterpriseConfiguration) getConfiguration());
			simpleTypeDef.setLocator(this);
			simpleTypeDef.setIsSimpleContent(true);
			simpleTypeDef.setDerivationMethod(1);
			simpleTypeDef.setContextComponent(complexType);
			// The allocated code is used whole as the type's name code, but is masked with
			// NamePool.FP_MASK for the reference, which takes a fingerprint.
			int code = allocateAnonymousTypeCode();
			simpleTypeDef.setNameCode(code);
			schema.addType(simpleTypeDef);
			TypeReference ref_Renamed = new TypeReference(code & NamePool.FP_MASK, 
				(EnterpriseConfiguration) getConfiguration(), this);
			// The reference is bound to the definition object just created, as well as carrying
			// its fingerprint.
			ref_Renamed.setTarget(simpleTypeDef);
			complexType.setSimpleContentTypeReference(ref_Renamed);
			
			AttributeCollection atts = getAttributeList();
			processId();
			allowAttributes(atts, new System.String[]{"base", "id"});
			
			System.String baseAtt = atts.getValue("", "base");
			// Unlike the complex-content case, base is required: a missing base is reported and no
			// base reference is set on the complex type.
			if (baseAtt == null)
			{
				missingAttribute("base");
			}
			else
			{
				int baseTypeCode;
				try
				{
					baseTypeCode = getFingerprint(baseAtt, false);
				}
				catch (SchemaException err)
				{
					error(err.Message);
					return ;
				}
				// Whether this fingerprint may serve as a base is left to checkPermittedType, with
				// the phrase naming its role for the message.
				checkPermittedType(baseTypeCode, baseAtt, "a base type");
				TypeReference baseType = new TypeReference(baseTypeCode, 
					(EnterpriseConfiguration) getConfiguration(), this);
				complexType.setBaseTypeReference(baseType);
			}
		}
		
		/// <summary>
		/// Equal to the -1 entries that end several term rows below.
		/// </summary>
		private const int WILD = - 1;
		/// <summary>
		/// Same parallel term and target layout as the other content checks: the i-th term of a
		/// state's row leads to its i-th target. The -1 term ends rows 0, 1, 4 and 6, and always
		/// leads to state 1.
		/// </summary>
		private static int[] state0terms;
		private static int[] state0targets;
		private static int[] state1terms;
		private static int[] state1targets;
		private static int[] state2terms;
		private static int[] state2targets;
		private static int[] state3terms;
		private static int[] state3targets;
		private static int[] state4terms;
		private static int[] state4targets;
		private static int[] state5terms;
		private static int[] state5targets;
		private static int[] state6terms;
		private static int[] state6targets;
		private static int[][] stateTerms;
		private static int[][] stateTargets;
		static XSDSimpleContentRestriction()
		{
			// Example: children 578, 621, 584 move 0→4→6→5. Only rows 0 and 4 list 621, so it may
			// come once, either first or after 578. From state 5 onward only 580, 582, 584 and 585
			// remain.
			state0terms = new int[]{608, 622, 578, 614, 604, 583, 601, 606, 580, 607, 585, 621, 626, 603, 582, 595, 609, 623, 610, 592, 605, 584, - 1};
			state0targets = new int[]{1, 1, 4, 1, 1, 1, 1, 1, 2, 1, 5, 6, 1, 1, 3, 1, 1, 1, 1, 1, 1, 5, 1};
			state1terms = new int[]{608, 622, 614, 604, 583, 601, 606, 580, 607, 585, 626, 603, 582, 595, 609, 623, 610, 592, 605, 584, - 1};
			state1targets = new int[]{1, 1, 1, 1, 1, 1, 1, 2, 1, 5, 1, 1, 3, 1, 1, 1, 1, 1, 1, 5, 1};
			state2terms = new int[]{582};
			state2targets = new int[]{3};
			state3terms = new int[]{582};
			state3targets = new int[]{3};
			state4terms = new int[]{608, 622, 614, 604, 583, 601, 606, 580, 607, 585, 621, 626, 603, 582, 595, 609, 623, 610, 592, 605, 584, - 1};
			state4targets = new int[]{1, 1, 1, 1, 1, 1, 1, 2, 1, 5, 6, 1, 1, 3, 1, 1, 1, 1, 1, 1, 5, 1};
			state5terms = new int[]{580, 582, 584, 585};
			state5targets = new int[]{2, 3, 5, 5};
			state6terms = new int[]{608, 622, 614, 604, 583, 601, 606, 580, 607, 585, 626, 603, 582, 595, 609, 623, 610, 592, 605, 584, - 1};
			state6targets = new int[]{1, 1, 1, 1, 1, 1, 1, 2, 1, 5, 1, 1, 3, 1, 1, 1, 1, 1, 1, 5, 1};
			stateTerms = new int[][]{state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms};
			stateTargets = new int[][]{state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets};
		}
		
		public override void  validate(SchemaCompiler compiler)
		{
			// After the table check, every child is scanned by local name alone, whatever its
			// namespace.
			checkContentModel(stateTerms, stateTargets, true);
			bool hasSimpleType = false;
			AxisIterator kids = iterateAxis(Axis.CHILD);
			while (true)
			{
				NodeInfo facet = kids.next();
				if (facet == null)
					break;
				System.String localName = facet.getLocalPart();
				if ("simpleType".Equals(localName))
					hasSimpleType = true;
			}
			// With no simpleType child, the anonymous type takes the complex type's base
			// fingerprint as its own base. With one, postValidate sets that base from the child's
			// definition instead.
			if (!hasSimpleType && complexType != null && simpleTypeDef != null)
			{
				TypeReference baseType = new TypeReference(complexType.getBaseTypeFingerprint(), 
					(EnterpriseConfiguration) getConfiguration(), this);
				simpleTypeDef.setBaseTypeReference(baseType);
			}
		}
		
		protected internal override bool isFinalState(int state)
		{
			// Lists all seven states, so any stopping point, including state 0 with no children,
			// counts as final.
			return(state == 0 || state == 1 || state == 2 || state == 3 || state == 4 || state == 5 || state == 6);
		}

        public override void postValidate(com.weldelia.schema.sdoc.SchemaCompiler compiler)
        {
            // prepareAttributes found no containing complex type and has reported it.
            if (complexType == null)
            {
                return;
            }
            // Holds the fingerprints of facets that may appear only once; a repeat is reported,
            // and the facet is then added either way.
            IntHashSet facetsSeen = new IntHashSet();
            AxisIterator kids = iterateAxis(Axis.CHILD);
            while (true)
            {
                NodeInfo child = kids.next();
                if (child == null)
                    break;
                int fingerprint = child.getFingerprint();
                switch (fingerprint)
                {
                    case 595:
                    case 601:
                    case 603:
                    case 604:
                    case 605:
                    case 606:
                    case 607:
                    case 608:
                    case 609:
                    case 610:
                    case 622:
                    case 623:
                    case 626:
                        {
                            if (facetsSeen.contains(fingerprint))
                            {
                                error("The " + child.getDisplayName() + " facet must not appear more than once");
                            }
                            facetsSeen.add(fingerprint);
                            addChildFacet(child);
                            break;
                        }
                    // These two fingerprints skip the duplicate check and are added each time they
                    // occur.
                    case 592:
                    case 614:
                        {
                            addChildFacet(child);
                            break;
                        }
                    case 580:
                        {
                            AttributeWildcard wildcard = ((com.weldelia.schema.sdoc.XSDAnyAttribute)child).getWildcard();
                            complexType.setAnyAttribute(wildcard);
                            break;
                        }
                    case 584:
                        {
                            AttributeUse use = ((com.weldelia.schema.sdoc.XSDAttribute)child).getAttributeUse();
                            complexType.addAttributeUse(use);
                            break;
                        }
                    case 585:
                        {
                            AttributeGroupReference ref_Renamed = ((com.weldelia.schema.sdoc.XSDAttributeGroup)child).getAttributeGroupReference();
                            complexType.addAttributeGroupReference(ref_Renamed);
                            break;
                        }
                    // The nested simple type's fingerprint becomes the anonymous type's base, so
                    // the restriction builds on that type rather than on the complex type's base.
                    case 621:
                        {
                            net.sf.saxon.type.SimpleType type = ((com.weldelia.schema.sdoc.XSDSimpleType)child).getSimpleTypeDefinition();
                            TypeReference baseType = new TypeReference(type.getFingerprint(), (EnterpriseConfiguration)getConfiguration(), this);
                            simpleTypeDef.setBaseTypeReference(baseType);
                            break;
                        }
                    case 582:
                        {
                            Assertion assertion = ((com.weldelia.schema.sdoc.XSDAssert)child).getAssertion();
                            complexType.addAssertion(assertion);
                            break;
                        }
                    case 583:
                        {
                            // Language version 10 gets an error here, and the code below the check
                            // runs regardless.
                            if (compiler.getLanguageVersion() == 10)
                            {
                                error("To use xs:assertion, you must set xsdversion=1.1");
                            }
                            Assertion assertion = ((com.weldelia.schema.sdoc.XSDAssert)child).getAssertion();
                            // This child is also an XSDAssert, but its assertion is wrapped as a
                            // facet on the anonymous simple type, while fingerprint 582 goes to
                            // the complex type as a type assertion.
                            AssertionFacet assertionFacet = new AssertionFacet(assertion);
                            assertionFacet.setMessage(assertion.getMessage());
                            if (simpleTypeDef != null)
                            {
                                simpleTypeDef.addFacet(assertionFacet);
                            }
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Shared by both facet cases: a facet is added only when the XSDFacet child yields one and
        /// the anonymous type exists, so a null facet is skipped without any report.
        /// </summary>
        private void addChildFacet(NodeInfo child)
        {
            Facet facet = ((com.weldelia.schema.sdoc.XSDFacet)child).getFacet();
            if (facet != null && simpleTypeDef != null)
            {
                simpleTypeDef.addFacet(facet);
            }
        }
	}
}
