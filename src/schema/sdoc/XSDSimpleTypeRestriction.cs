/*
 * Handles an xs:restriction inside a simple type. prepareAttributes resolves the optional base
 * attribute, checks it and sets the containing type's base-type reference. validate checks the
 * child sequence against a four-state table and requires exactly one of the base attribute or a
 * simpleType child. postValidate turns each facet, assertion or preprocess child into a facet on
 * the type definition, and replaces the base reference when an inline simpleType is present. The
 * foundBase and typeDefinition fields carry prepareAttributes' results into the later phases.
 */
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.schema.sdoc
{
	public class XSDSimpleTypeRestriction : SchemaElement
	{
		private SimpleTypeDefinition typeDefinition;
		private bool foundBase;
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
		private static int[] state3terms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state3targets;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTerms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTargets;

		static XSDSimpleTypeRestriction()
		{
			// State 0 is the start: fingerprint 621 goes to state 2, 578 to state 3, and every
			// other term to state 1. State 3 allows 621 or the other terms; states 1 and 2 allow
			// only those other terms, each looping to state 1. So 578 may only come first, 621
			// only first or right after 578, and the rest follow in any number.
			state0terms = new int[19]
			{
				609, 595, 605, 621, 578, 614, 592, 604, 608, 601,
				626, 603, 607, 622, 623, 583, 277, 610, 606
			};
			state0targets = new int[19]
			{
				1, 1, 1, 2, 3, 1, 1, 1, 1, 1,
				1, 1, 1, 1, 1, 1, 1, 1, 1
			};
			state1terms = new int[17]
			{
				609, 595, 605, 614, 592, 604, 608, 601, 626, 603,
				607, 622, 623, 583, 610, 606, 277
			};
			state1targets = new int[17]
			{
				1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
				1, 1, 1, 1, 1, 1, 1
			};
			state2terms = new int[17]
			{
				609, 595, 605, 614, 592, 604, 608, 601, 626, 603,
				607, 622, 623, 583, 610, 606, 277
			};
			state2targets = new int[17]
			{
				1, 1, 1, 1, 1, 1, 1, 1, 1, 1,
				1, 1, 1, 1, 1, 1, 1
			};
			state3terms = new int[18]
			{
				609, 595, 605, 621, 614, 592, 604, 608, 601, 626,
				603, 607, 622, 623, 583, 610, 606, 277
			};
			state3targets = new int[18]
			{
				1, 1, 1, 2, 1, 1, 1, 1, 1, 1,
				1, 1, 1, 1, 1, 1, 1, 1
			};
			stateTerms = new int[4][] { state0terms, state1terms, state2terms, state3terms };
			stateTargets = new int[4][] { state0targets, state1targets, state2targets, state3targets };
		}

		public XSDSimpleTypeRestriction()
		{
			typeDefinition = null;
			foundBase = false;
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void prepareAttributes()
		{
			typeDefinition = getContainingSimpleType();
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[2] { "base", "id" };
			allowAttributes(attributeList, allowed);
			processId();
			string valueAtt = attributeList.getValue("", "base");
			// foundBase is true whenever the attribute exists, even if resolving it fails below;
			// validate relies on it.
			foundBase = valueAtt != null;
			if (!foundBase)
			{
				return;
			}
			int baseType;
			try
			{
				baseType = getFingerprint(valueAtt, 0);
			}
			catch (SchemaException ex)
			{
				SchemaException ex2 = ByteCodeHelper.MapException<SchemaException>(ex, ByteCodeHelper.MapFlags.NoRemap);
				error(ex2.getMessage());
				return;
			}
			checkPermittedType(baseType, valueAtt, "a base type");
			TypeReference typeReference = new TypeReference(baseType, typeDefinition.getConfiguration(), this);
			typeDefinition.setBaseTypeReference(typeReference);
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void validate(SchemaCompiler compiler)
		{
			checkContentModel(stateTerms, stateTargets, false);
			bool hasSimpleTypeChild = false;
			AxisIterator children = iterateAxis(3);
			NodeInfo child;
			while ((child = children.next()) != null)
			{
				int fingerprint = child.getFingerprint();
				if (fingerprint == 621)
				{
					hasSimpleTypeChild = true;
					if (foundBase)
					{
						mutuallyExclusiveElementAndAttribute("simpleType", "base");
						// Returning here stops the scan, so the "neither" error below cannot also
						// be reported.
						return;
					}
				}
			}
			if (!foundBase && !hasSimpleTypeChild)
			{
				error("A restriction element must either have a 'base' attribute or contain a 'simpleType' definition");
			}
		}

		/// <summary>
		/// All four states are accepting, so an empty restriction passes the content-model check;
		/// the base requirement is enforced in validate.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 0 || state == 1 || state == 2 || state == 3;
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void postValidate(SchemaCompiler compiler)
		{
			IntHashSet facetsFound = new IntHashSet();
			AxisIterator children = iterateAxis(3);
			NodeInfo child;
			while ((child = children.next()) != null)
			{
				// With no containing type definition, every child is skipped and no facets are
				// recorded.
				if (typeDefinition == null)
				{
					continue;
				}
				int fingerprint = child.getFingerprint();
				switch (fingerprint)
				{
					case 277:
					{
						// Under language version 10 an error is reported, but the facet is still
						// built and added.
						if (compiler.getLanguageVersion() == 10)
						{
							error("To use saxon:preprocess, you must set xsdversion=1.1");
						}
						Assertion action = ((SaxonPreprocess)child).getAction();
						Assertion reverseAction = ((SaxonPreprocess)child).getReverseAction();
						PreprocessFacet pf = new PreprocessFacet(action, reverseAction);
						typeDefinition.addFacet(pf);
						break;
					}
					case 583:
					{
						if (compiler.getLanguageVersion() == 10)
						{
							error("To use xs:assertion, you must set xsdversion=1.1");
						}
						Assertion assertion = ((XSDAssert)child).getAssertion();
						AssertionFacet af = new AssertionFacet(assertion);
						af.setMessage(assertion.getMessage());
						typeDefinition.addFacet(af);
						break;
					}
					case 621:
					{
						// An inline simpleType replaces any base reference set in
						// prepareAttributes; a conflict with the base attribute was already
						// reported by validate.
						SimpleTypeDefinition baseTypeDef = ((XSDSimpleType)child).getSimpleTypeDefinition();
						TypeReference baseTypeRef = new TypeReference(baseTypeDef.getFingerprint(), compiler.getConfiguration(), this);
						typeDefinition.setBaseTypeReference(baseTypeRef);
						break;
					}
					case 592:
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
					case 614:
					case 622:
					case 623:
					case 626:
					{
						// Each facet fingerprint may appear once, except 592 and 614, which may
						// repeat. Example: two children with fingerprint 609 make the second
						// report an error, yet both facets are still added.
						if (fingerprint != 592 && fingerprint != 614)
						{
							if (facetsFound.contains(fingerprint))
							{
								error("The " + child.getDisplayName() + " facet must not appear more than once");
							}
							facetsFound.add(fingerprint);
						}
						Facet facet = ((XSDFacet)child).getFacet();
						// A child whose getFacet returns null adds nothing to the type definition.
						if (facet != null)
						{
							typeDefinition.addFacet(facet);
						}
						break;
					}
				}
			}
		}
	}
}
