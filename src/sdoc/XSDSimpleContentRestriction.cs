/*
 * Turns a restriction inside simple content into schema components. prepareAttributes finds the
 * enclosing complex type and marks it as derived by restriction. It creates an anonymous
 * SimpleTypeDefinition for the content, registers it with the schema, and records the base
 * attribute as the complex type's base. validate checks the children against the state tables and,
 * when no simpleType child exists, gives the anonymous type the complex type's base. postValidate
 * copies the children in: attribute uses, attribute groups, the attribute wildcard and assertions
 * go to the complex type, while an inline simple type and facets go to the anonymous type.
 */
using System;
using net.sf.saxon.type;
using net.sf.saxon.om;
using javax.xml.transform;
using net.sf.saxon.value;
using com.weldelia.schema;
using net.sf.saxon;
using IKVM.Runtime;
using net.sf.saxon.s9api;
using com.weldelia.config;
using net.sf.saxon.expr;
using com.weldelia.analysis;

namespace com.weldelia.sdoc {
	public partial class XSDSimpleContentRestriction : SchemaElement
	{
		/// <summary>
		/// The children run in this order: at most one 578, at most one 619, then the fingerprints
		/// leading to state 2, then 584 and 585 mixed (state 4), at most one 580 (state 3), then
		/// any number of 582 (state 1). For example, 578, 619, 608, 584, 580, 582 walks states 0,
		/// 6, 5, 2, 4, 3, 1.
		/// </summary>
		static XSDSimpleContentRestriction() {
			state0terms = new int[]{
				582,
				608,
				595,
				605,
				619,
				578,
				612,
				592,
				604,
				585,
				607,
				601,
				580,
				624,
				603,
				584,
				606,
				620,
				621
			};
			state0targets = new int[]{
				1,
				2,
				2,
				2,
				5,
				6,
				2,
				2,
				2,
				4,
				2,
				2,
				3,
				2,
				2,
				4,
				2,
				2,
				2
			};
			state1terms = new int[]{
				582
			};
			state1targets = new int[]{
				1
			};
			state2terms = new int[]{
				582,
				608,
				595,
				605,
				612,
				592,
				604,
				585,
				607,
				601,
				580,
				624,
				603,
				584,
				606,
				620,
				621
			};
			state2targets = new int[]{
				1,
				2,
				2,
				2,
				2,
				2,
				2,
				4,
				2,
				2,
				3,
				2,
				2,
				4,
				2,
				2,
				2
			};
			state3terms = new int[]{
				582
			};
			state3targets = new int[]{
				1
			};
			state4terms = new int[]{
				582,
				580,
				584,
				585
			};
			state4targets = new int[]{
				1,
				3,
				4,
				4
			};
			state5terms = new int[]{
				582,
				608,
				595,
				605,
				612,
				592,
				604,
				585,
				607,
				601,
				580,
				624,
				603,
				584,
				606,
				620,
				621
			};
			state5targets = new int[]{
				1,
				2,
				2,
				2,
				2,
				2,
				2,
				4,
				2,
				2,
				3,
				2,
				2,
				4,
				2,
				2,
				2
			};
			state6terms = new int[]{
				582,
				608,
				595,
				605,
				619,
				612,
				592,
				604,
				585,
				607,
				601,
				580,
				624,
				603,
				584,
				606,
				620,
				621
			};
			state6targets = new int[]{
				1,
				2,
				2,
				2,
				5,
				2,
				2,
				2,
				4,
				2,
				2,
				3,
				2,
				2,
				4,
				2,
				2,
				2
			};
			stateTerms = new int[][]{
				state0terms,
				state1terms,
				state2terms,
				state3terms,
				state4terms,
				state5terms,
				state6terms
			};
			stateTargets = new int[][]{
				state0targets,
				state1targets,
				state2targets,
				state3targets,
				state4targets,
				state5targets,
				state6targets
			};
		}
		
		public XSDSimpleContentRestriction()
		
		{
			complexType = null;
			simpleTypeDef = null;
		}
		
		public override void prepareAttributes() {
			SingleNamespaceSchema schema = getSchema();
			try {
				complexType = getContainingComplexType();
			}
			catch (SchemaException sex) {
				sex.setLocator(this);
				error(sex);
				// Returning here leaves both complexType and simpleTypeDef null, which validate
				// and postValidate test before using them.
				return;
			}
			complexType.setDerivationMethodName("restriction");
			complexType.setRestriction(true);
			simpleTypeDef = new SimpleTypeDefinition((EnterpriseConfiguration)getConfiguration());
			simpleTypeDef.setLocator(this);
			simpleTypeDef.setIsSimpleContent(true);
			simpleTypeDef.setDerivationMethod(1);
			int fp3 = allocateAnonymousTypeCode();
			simpleTypeDef.setNameCode(fp3);
			schema.addType(simpleTypeDef);
			// The reference keeps only the low 20 bits of the code given to the type, for example
			// 1048581 & 1048575 = 5, while setNameCode received the full value.
			TypeReference typeRef = new TypeReference(fp3 & 1048575, (EnterpriseConfiguration)getConfiguration(), this);
			typeRef.setTarget(simpleTypeDef);
			complexType.setSimpleContentTypeReference(typeRef);
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			processId();
			allowAttributes(atts, new string[]{
				"base",
				"id"
			});
			string @base = atts.getValue("", "base");
			if (@base == null) {
				missingAttribute("base");
			}
			else {
				int fp2;
				try {
					fp2 = getFingerprint(@base, false);
				}
				catch (SchemaException e2) {
					error(e2.getMessage());
					// Returning skips checkPermittedType and leaves the complex type without a
					// base reference.
					return;
				}
				checkPermittedType(fp2, @base, "a base type");
				TypeReference typeRef2 = new TypeReference(fp2, (EnterpriseConfiguration)getConfiguration(), this);
				complexType.setBaseTypeReference(typeRef2);
			}
		}
		
		public override void validate(SchemaCompiler compiler) {
			checkContentModel(stateTerms, stateTargets);
			bool foundSimple = false;
			net.sf.saxon.om.AxisIterator kids = iterateAxis(3);
			while (true) {
				NodeInfo curr = (NodeInfo)kids.next();
				if (curr == null) {
					break;
				}
				string localName = curr.getLocalPart();
				// The test is on the local name alone, whereas postValidate matches the
				// XSDSimpleType child by fingerprint 619.
				if (java.lang.String.instancehelper_equals("simpleType", localName)) {
					foundSimple = true;
				}
			}
			// Without an inline simple type, the anonymous content type restricts the complex
			// type's own base; with one, postValidate sets its base from that child instead.
			if (!foundSimple && complexType != null && simpleTypeDef != null) {
				TypeReference typeRef = new TypeReference(complexType.getBaseTypeFingerprint(), (EnterpriseConfiguration)getConfiguration(), this);
				simpleTypeDef.setBaseTypeReference(typeRef);
			}
		}
		
		public override void postValidate(SchemaCompiler compiler) {
			// prepareAttributes found no containing complex type and has reported it.
			if (complexType == null) {
				return;
			}
			net.sf.saxon.om.AxisIterator kids = iterateAxis(3);
			while (true) {
				NodeInfo curr = (NodeInfo)kids.next();
				if (curr == null) {
					break;
				}
				switch (curr.getFingerprint()) {
					case 578: 
						break;
					case 580: {
						AttributeWildcard any = ((XSDAnyAttribute)curr).getWildcard();
						complexType.setAnyAttribute(any);
						break;
					}
					case 582: {
						Assertion assertion = ((XSDAssert)curr).getAssertion();
						complexType.addAssertion(assertion);
						break;
					}
					case 584: {
						AttributeUse attUse = ((XSDAttribute)curr).getAttributeUse();
						complexType.addAttributeUse(attUse);
						break;
					}
					case 585: {
						AttributeGroupReference attGroupRef = ((XSDAttributeGroup)curr).getAttributeGroupReference();
						complexType.addAttributeGroupReference(attGroupRef);
						break;
					}
					case 619: {
						// simpleTypeDef is non-null here, as prepareAttributes creates it right
						// after complexType is found.
						SimpleTypeDefinition std = ((XSDSimpleType)curr).getSimpleTypeDefinition();
						TypeReference typeRef = new TypeReference(std.getFingerprint(), (EnterpriseConfiguration)getConfiguration(), this);
						simpleTypeDef.setBaseTypeReference(typeRef);
						break;
					}
					default: 
						// Any other child whose local name is a facet name is treated as an
						// XSDFacet and its facet added to the anonymous type; all remaining
						// children are skipped.
						if (Facet.isFacetName(curr.getLocalPart()) && simpleTypeDef != null) {
							simpleTypeDef.addFacet(((XSDFacet)curr).getFacet());
						}
						break;
				}
			}
		}
		
		protected internal override bool isFinalState(int state) {
			// Every state is final, so the children may stop after any of them, including having
			// none.
			return true;
		}
		
		static int[] state0terms;
		
		static int[] state0targets;
		
		static int[] state1terms;
		
		static int[] state1targets;
		
		static int[] state2terms;
		
		static int[] state2targets;
		
		static int[] state3terms;
		
		static int[] state3targets;
		
		static int[] state4terms;
		
		static int[] state4targets;
		
		static int[] state5terms;
		
		static int[] state5targets;
		
		static int[] state6terms;
		
		static int[] state6targets;
		
		static int[][] stateTerms;
		
		static int[][] stateTargets;
		
		/// <summary>
		/// Null when prepareAttributes could not find an enclosing complex type.
		/// </summary>
		UserComplexType complexType;
		
		/// <summary>
		/// Anonymous type for the simple content; validate and postValidate fill in its base and
		/// facets.
		/// </summary>
		SimpleTypeDefinition simpleTypeDef;
	}
}
