/*
 * Builds the restriction part of a simple type definition. prepareAttributes locates the enclosing
 * SimpleTypeDefinition and, when a base attribute is present, sets the type's base from that name
 * and notes that it was found. validate checks the children against the state tables and requires
 * exactly one source for the base: the attribute or an XSDSimpleType child. postValidate then adds
 * to the type the base from an inline child, plus facets, assertion facets and preprocess facets,
 * each built from a child chosen by fingerprint.
 */
using net.sf.saxon.type;
using net.sf.saxon.om;
using javax.xml.transform;
using net.sf.saxon.value;
using com.weldelia.schema;
using net.sf.saxon;
using IKVM.Runtime;
using net.sf.saxon.s9api;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.pattern;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.tree;
using net.sf.saxon.sort;
using net.sf.saxon.dom;
using net.sf.saxon.style;

namespace com.weldelia.sdoc {
	public partial class XSDSimpleTypeRestriction : SchemaElement
	{
		/// <summary>
		/// At most one 578 and at most one 619, in that order, may open the children. Every other
		/// listed fingerprint leads to state 1, which accepts any number of them but neither 578
		/// nor 619. For example, 578, 619, 608, 608 walks states 0, 3, 2, 1, 1.
		/// </summary>
		static XSDSimpleTypeRestriction() {
			state0terms = new int[]{
				608,
				595,
				605,
				619,
				578,
				612,
				592,
				604,
				607,
				601,
				624,
				603,
				606,
				620,
				621,
				583,
				277
			};
			state0targets = new int[]{
				1,
				1,
				1,
				2,
				3,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1
			};
			state1terms = new int[]{
				608,
				595,
				605,
				612,
				592,
				604,
				607,
				601,
				624,
				603,
				606,
				620,
				621,
				583,
				277
			};
			state1targets = new int[]{
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1
			};
			state2terms = new int[]{
				608,
				595,
				605,
				612,
				592,
				604,
				607,
				601,
				624,
				603,
				606,
				620,
				621,
				583,
				277
			};
			state2targets = new int[]{
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1
			};
			state3terms = new int[]{
				608,
				595,
				605,
				619,
				612,
				592,
				604,
				607,
				601,
				624,
				603,
				606,
				620,
				621,
				583,
				277
			};
			state3targets = new int[]{
				1,
				1,
				1,
				2,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				1
			};
			stateTerms = new int[][]{
				state0terms,
				state1terms,
				state2terms,
				state3terms
			};
			stateTargets = new int[][]{
				state0targets,
				state1targets,
				state2targets,
				state3targets
			};
		}
		
		public XSDSimpleTypeRestriction()
		
		{
			typeDefinition = null;
			foundBase = false;
		}
		
		public override void prepareAttributes() {
			typeDefinition = getContainingSimpleType();
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			allowAttributes(atts, new string[]{
				"base",
				"id"
			});
			processId();
			string @base = atts.getValue("", "base");
			// foundBase records only that the attribute exists, so a base that then fails to
			// resolve still counts as present in validate.
			foundBase = @base != null;
			if (foundBase) {
				int fp;
				try {
					fp = getFingerprint(@base, false);
				}
				catch (SchemaException e) {
					error(e.getMessage());
					return;
				}
				
				checkPermittedType(fp, @base, "a base type");
				TypeReference typeRef = new TypeReference(fp, typeDefinition.getConfiguration(), this);
				typeDefinition.setBaseTypeReference(typeRef);
			}
		}
		
		public override void validate(SchemaCompiler compiler) {
			checkContentModel(stateTerms, stateTargets);
			bool foundDef = false;
			net.sf.saxon.om.AxisIterator kids = iterateAxis(3);
			while (true) {
				NodeInfo curr = (NodeInfo)kids.next();
				if (curr == null) {
					break;
				}
				int fp = curr.getFingerprint();
				if (fp == 619) {
					foundDef = true;
					// A base attribute together with an inline simple type is reported once and
					// the method returns, skipping the check below.
					if (foundBase) {
						mutuallyExclusiveElementAndAttribute("simpleType", "base");
						return;
					}
				}
			}
			if (!foundBase && !foundDef) {
				error("A restriction element must either have a \'base\' attribute or contain a \'simpleType\' definition");
			}
		}
		
		public override void postValidate(SchemaCompiler compiler) {
			net.sf.saxon.om.AxisIterator kids = iterateAxis(3);
			while (true) {
				NodeInfo curr = (NodeInfo)kids.next();
				if (curr == null) {
					break;
				}
				// With no enclosing simple type, every child is passed over without effect.
				if (typeDefinition != null) {
					int fp = curr.getFingerprint();
					switch (fp) {
						case 619: {
							SimpleTypeDefinition std = ((XSDSimpleType)curr).getSimpleTypeDefinition();
							// The inline type's fingerprint becomes the base, just as
							// prepareAttributes uses the name from the base attribute.
							TypeReference typeRef = new TypeReference(std.getFingerprint(), compiler.getConfiguration(), this);
							typeDefinition.setBaseTypeReference(typeRef);
							break;
						}
						case 583: {
							if (compiler.getLanguageVersion() == Configuration.XSD10) {
								error("To use xs:assertion, you must set xsdversion=1.1");
							}
							Assertion assertion = ((XSDAssert)curr).getAssertion();
							// The assertion is wrapped as a facet that carries the assertion's own
							// message.
							AssertionFacet assertionFacet = new AssertionFacet(assertion);
							assertionFacet.setMessage(assertion.getMessage());
							typeDefinition.addFacet(assertionFacet);
							break;
						}
						// These thirteen fingerprints are exactly those the state tables admit
						// besides 578, 619, 583 and 277; a child whose getFacet returns null adds
						// nothing.
						case 592:
						case 595:
						case 601:
						case 603:
						case 604:
						case 605:
						case 606:
						case 607:
						case 608:
						case 612:
						case 620:
						case 621:
						case 624: {
							Facet facet = ((XSDFacet)curr).getFacet();
							if (facet != null) {
								typeDefinition.addFacet(facet);
							}
							break;
						}
						case 277: {
							if (compiler.getLanguageVersion() == Configuration.XSD10) {
								error("To use saxon:preprocess, you must set xsdversion=1.1");
							}
							Assertion action = ((SaxonPreprocess)curr).getAction();
							Assertion reverseAction = ((SaxonPreprocess)curr).getReverseAction();
							// The preprocess facet pairs the child's action with its reverse
							// action.
							PreprocessFacet fac = new PreprocessFacet(action, reverseAction);
							typeDefinition.addFacet(fac);
							break;
						}
						// 578, the remaining admitted fingerprint, falls here and adds nothing to
						// the type.
						default:
							break;
					}
				}
			}
		}
		
		protected internal override bool isFinalState(int state) {
			// All four states are final, so any prefix of the allowed sequence, including no
			// children, ends acceptably.
			return (state != 0 && state != 1 && state != 2 && state != 3 ? 0 : 1) != 0;
		}
		
		static int[] state0terms;
		
		static int[] state0targets;
		
		static int[] state1terms;
		
		static int[] state1targets;
		
		static int[] state2terms;
		
		static int[] state2targets;
		
		static int[] state3terms;
		
		static int[] state3targets;
		
		static int[][] stateTerms;
		
		static int[][] stateTargets;
		
		/// <summary>
		/// The enclosing simple type that prepareAttributes found and postValidate extends.
		/// </summary>
		SimpleTypeDefinition typeDefinition;
		
		bool foundBase;
	}
}
