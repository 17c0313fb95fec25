/*
 * Handles a restriction child of a simple type definition in three passes. prepareAttributes
 * resolves an optional base attribute into a base type reference on the enclosing simple type and
 * records whether a base attribute was present. validate checks child order against the static
 * transition tables and requires exactly one of a base attribute or an inline simple type.
 * postValidate turns each child into a facet, assertion or preprocess facet on the same
 * definition, or adopts an inline simple type as the base. The passes must run in that order,
 * because the later two rely on typeDefinition and foundBase set by the first.
 */
using com.weldelia.ee.schema;
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using net.sf.saxon.z;
namespace com.weldelia.ee.schema.sdoc
{
	public class XSDSimpleTypeRestriction : SchemaElement
	{
		/// <summary>
		/// The enclosing simple type's definition, set in prepareAttributes. While it is null,
		/// postValidate adds nothing.
		/// </summary>
		private SimpleTypeDefinition typeDefinition;

		/// <summary>
		/// True whenever a base attribute is present, even if its name then fails to resolve, so
		/// validate does not also report a missing base in that case.
		/// </summary>
		private bool foundBase;

		/// <summary>
		/// Start state: terms and targets pair by index, so 621 leads to state 2, 578 leads to
		/// state 3, and every other listed child leads to state 1.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state0terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state0targets;

		/// <summary>
		/// State 1 holds only the repeatable children, and each loops back to state 1. It has no
		/// entry for 621 or 578, so neither may follow them.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state1terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state1targets;

		/// <summary>
		/// State 2, reached after 621, has the same entries as state 1, so a second 621 or a 578
		/// after it has no transition.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state2terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state2targets;

		/// <summary>
		/// State 3, reached after a leading 578, still accepts 621 (to state 2) but not a second
		/// 578. Trace: children 578, 621, 609 go from state 0 to 3, then 2, then 1.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state3terms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[] state3targets;

		/// <summary>
		/// Indexed by state number: stateTerms[s] and stateTargets[s] are the pair for state s, in
		/// the order the static constructor builds them.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTerms;

		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTargets;

		public XSDSimpleTypeRestriction()
		{
			typeDefinition = null;
			foundBase = false;
		}

		/// <summary>
		/// Only base and id are accepted. A base name is converted to a fingerprint, checked as a
		/// permitted base type and wrapped in a TypeReference stored on the enclosing definition.
		/// If the conversion throws, the error is reported and no base reference is set.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 184, 140, 103, 119, 168, 166, 113, 109, 171,
			221, 226, 61, 98, 109, 129, 109, 116, 141
		})]
		public override void prepareAttributes()
		{
			typeDefinition = getContainingSimpleType();
			AttributeCollection attributeList = getAttributeList();
			allowAttributes(attributeList, "base", "id");
			processId();
			string value = attributeList.getValue("", "base");
			foundBase = value != null;
			if (foundBase)
			{
				int fingerprint;
				try
				{
					fingerprint = getFingerprint(value, 0);
				}
				catch (SchemaException ex)
				{
					error(ex.getMessage());
					return;
				}
				checkPermittedType(fingerprint, value, "a base type");
				TypeReference typeReference = new TypeReference(fingerprint, typeDefinition.getConfiguration(), this);
				typeDefinition.setBaseTypeReference(typeReference);
			}
		}

		[LineNumberTable(new byte[]
		{
			27, 145, 98, 136, 111, 103, 104, 98, 104, 114,
			161, 98, 107, 141
		})]
		public override void validate(SchemaCompiler compiler)
		{
			checkContentModel(stateTerms, stateTargets, false);
			bool hasSimpleType = false;
			AxisIterator axisIterator = iterateAxis(3);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl)axisIterator.next()) != null)
			{
				if (nodeImpl.getFingerprint() != StandardNames.XS_SIMPLE_TYPE)
				{
					continue;
				}
				hasSimpleType = true;
				// Having both a base attribute and an inline simple type is reported once, and the
				// return skips the final check.
				if (foundBase)
				{
					mutuallyExclusiveElementAndAttribute("simpleType", "base");
					return;
				}
			}
			// Neither source supplies the base type, as with a restriction that has only facet
			// children and no base attribute.
			if (!foundBase && !hasSimpleType)
			{
				error("A restriction element must either have a 'base' attribute or contain a 'simpleType' definition");
			}
		}

		/// <summary>
		/// All four table states accept, so content may end after any child the tables allow.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 0 || state == 1 || state == 2 || state == 3;
		}

		/// <summary>
		/// Converts each child into part of the enclosing definition. An inline simple type becomes
		/// the base, assertion and preprocess children become their facet kinds, and facet children
		/// contribute their Facet. The set records fingerprints already seen for facets that may
		/// occur only once.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			106, 102, 136, 114, 104, 103, 159, 160, 217, 133,
			109, 117, 109, 229, 69, 133, 106, 139, 109, 105,
			110, 109, 229, 78, 105, 159, 16, 200, 109, 100,
			207, 106, 139, 109, 109, 107, 109, 226, 69, 165
		})]
		public override void postValidate(SchemaCompiler compiler)
		{
			IntHashSet intHashSet = new IntHashSet();
			AxisIterator axisIterator = iterateAxis(3);
			NodeImpl nodeImpl;
			while ((nodeImpl = (NodeImpl)axisIterator.next()) != null)
			{
				// With no enclosing definition, every child is skipped and the method does
				// nothing.
				if (typeDefinition == null)
				{
					continue;
				}
				int fingerprint = nodeImpl.getFingerprint();
				switch (fingerprint)
				{
				case 277:
				{
					// A compiler language version of 10 triggers this error, whose message asks
					// for xsdversion=1.1.
					if (compiler.getLanguageVersion() == 10)
					{
						error("To use saxon:preprocess, you must set xsdversion=1.1");
					}
					Assertion action = ((SaxonPreprocess)nodeImpl).getAction();
					Assertion reverseAction = ((SaxonPreprocess)nodeImpl).getReverseAction();
					PreprocessFacet facet = new PreprocessFacet(action, reverseAction);
					typeDefinition.addFacet(facet);
					break;
				}
				default:
					break;
				// 578, like default and the three cases below, contributes nothing in this pass.
				case 578:
					break;
				case 621:
				{
					// Only the inline definition's fingerprint goes into the reference, built as
					// in prepareAttributes but with the compiler's configuration.
					SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)nodeImpl).getSimpleTypeDefinition();
					TypeReference baseTypeReference = new TypeReference(simpleTypeDefinition.getFingerprint(), compiler.getConfiguration(), this);
					typeDefinition.setBaseTypeReference(baseTypeReference);
					break;
				}
				case 580:
				case 584:
				case 585:
					break;
				case 583:
				{
					if (compiler.getLanguageVersion() == 10)
					{
						error("To use xs:assertion, you must set xsdversion=1.1");
					}
					Assertion assertion = ((XSDAssert)nodeImpl).getAssertion();
					AssertionFacet facet = new AssertionFacet(assertion);
					facet.setMessage(assertion.getMessage());
					typeDefinition.addFacet(facet);
					break;
				}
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
					// A second child with the same fingerprint, such as two 609 children, reports
					// an error. The duplicate check runs before control moves to the shared
					// facet-adding path.
					if (intHashSet.contains(fingerprint))
					{
						error(new StringBuilder().append("The ").append(nodeImpl.getDisplayName()).append(" facet must not appear more than once").ToString());
					}
					intHashSet.add(fingerprint);
					// Shared path: 592 and 614 skip the duplicate check, so those children may
					// repeat.
					goto case 592;
				case 592:
				case 614:
				{
					Facet constrainingFacet = ((XSDFacet)nodeImpl).getFacet();
					// A child whose getFacet returns null adds nothing.
					if (constrainingFacet != null)
					{
						typeDefinition.addFacet(constrainingFacet);
					}
					break;
				}
				}
			}
		}

		/// <summary>
		/// Builds the per-state transition tables once. Each terms array has the same length as its
		/// targets array: 19, 17, 17 and 18.
		/// </summary>
		[LineNumberTable(new byte[]
		{
			159, 117, 133, 255, 160, 79, 72, 159, 67, 255,
			125, 71, 159, 57, 255, 125, 71, 159, 57, 255,
			160, 70, 72, 159, 62, 159, 12
		})]
		static XSDSimpleTypeRestriction()
		{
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
			stateTerms = new int[4][]
			{
				state0terms,
				state1terms,
				state2terms,
				state3terms
			};
			stateTargets = new int[4][]
			{
				state0targets,
				state1targets,
				state2targets,
				state3targets
			};
		}
	}
}
