/*
 * Compiles an xs:simpleContent restriction into its containing complex type. prepareAttributes
 * marks that complex type as a restriction and builds an anonymous SimpleTypeDefinition for the
 * content. It registers that definition in the schema, links it to the complex type and records
 * the base named by the base attribute. validate checks the children against the static state
 * tables and, when there is no simpleType child, gives the content type the complex type's base.
 * postValidate then copies attribute uses, wildcards, attribute group references and assertions
 * onto the complex type, and facets onto the content type. Both later phases read the fields set
 * by prepareAttributes, so that method has to run first.
 */
using com.weldelia.config;
using com.weldelia.ee.schema;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.linked;
using net.sf.saxon.type;
using net.sf.saxon.z;

namespace com.weldelia.ee.schema.sdoc
{
	/// <summary>
	/// Handler for simpleContent/restriction elements in an XML Schema document
	/// </summary>
	public class XSDSimpleContentRestriction : SchemaElement
	{
		/// <summary>
		/// The complex type this restriction belongs to; it stays null when
		/// getContainingComplexType fails, and postValidate tests for that.
		/// </summary>
		private UserComplexType complexType;

		/// <summary>
		/// Anonymous simple type for the restricted content: it collects the facets, and its base
		/// reference is filled in by validate or postValidate.
		/// </summary>
		private SimpleTypeDefinition simpleTypeDef;

		/// <summary>
		/// Has the same value as the -1 entries in the state tables.
		/// </summary>
		private const int WILD = -1;

		/// <summary>
		/// Content-model tables: entry i of a stateNterms array is a child term, and entry i of the
		/// matching stateNtargets array is the state reached after it, so each pair must keep the
		/// same length and order.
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

		/// <summary>
		/// Indexed by state number 0 to 6, in the same order as stateTargets; both are passed to
		/// checkContentModel.
		/// </summary>
		private static int[][] stateTerms;

		private static int[][] stateTargets;

		public XSDSimpleContentRestriction()
		{
		}

		public override void prepareAttributes()
		{
			SingleNamespaceSchema singleNamespaceSchema = getSchema();
			try
			{
				// On failure the error is reported with this element as locator, and the method
				// stops before any type is built, leaving both fields null.
				this.complexType = getContainingComplexType();
			}
			catch (SchemaException ex)
			{
				ex.setLocator(this);
				error(ex);
				return;
			}
			this.complexType.setDerivationMethodName("restriction");
			this.complexType.setRestriction(true);
			this.simpleTypeDef = new SimpleTypeDefinition((EnterpriseConfiguration)this.getConfiguration());
			this.simpleTypeDef.setLocator(this);
			this.simpleTypeDef.setIsSimpleContent(true);
			this.simpleTypeDef.setDerivationMethod(SchemaType.DERIVATION_RESTRICTION);
			this.simpleTypeDef.setContextComponent(this.complexType);
			// The content type has no name of its own, so it gets an allocated anonymous name and
			// is added to the schema now, before its base is known.
			NodeName nodeName = this.allocateAnonymousTypeCode();
			this.simpleTypeDef.setTypeName(nodeName.getStructuredQName(), nodeName.getFingerprint());
			singleNamespaceSchema.addType(this.simpleTypeDef);
			TypeReference typeReference = new TypeReference(this.simpleTypeDef.getFingerprint(), (EnterpriseConfiguration)this.getConfiguration(), this);
			// The reference is given its target object directly instead of holding only the
			// fingerprint.
			typeReference.setTarget(this.simpleTypeDef);
			this.complexType.setSimpleContentTypeReference(typeReference);
			AttributeCollection attributeCollection = this.getAttributeList();
			this.processId();
			string[] allowedAttributes = new string[]
			{
				"base",
				"id"
			};
			this.allowAttributes(attributeCollection, allowedAttributes);
			string value = attributeCollection.getValue("", "base");
			// A missing base is reported but the method goes on; the complex type is then left
			// without a base type reference.
			if (value == null)
			{
				this.missingAttribute("base");
			}
			else
			{
				int fingerprint;
				try
				{
					// A base QName that cannot be resolved ends the method after the error, again
					// with no base reference set.
					fingerprint = this.getFingerprint(value, 0);
				}
				catch (SchemaException ex)
				{
					this.error(ex.getMessage());
					return;
				}
				this.checkPermittedType(fingerprint, value, "a base type");
				// Unlike the content reference above, this one gets no target here and holds only
				// the base fingerprint.
				TypeReference baseTypeReference = new TypeReference(fingerprint, (EnterpriseConfiguration)this.getConfiguration(), this);
				this.complexType.setBaseTypeReference(baseTypeReference);
			}
		}

		public override void validate(SchemaCompiler compiler)
		{
			this.checkContentModel(XSDSimpleContentRestriction.stateTerms, XSDSimpleContentRestriction.stateTargets, true);
			// Used as a flag with values 0 and 1: it becomes 1 when any node from the iteration
			// has the local name simpleType.
			int hasSimpleType = 0;
			AxisIterator axisIterator = this.iterateAxis(3);
			while (true)
			{
				NodeInfo nodeInfo = axisIterator.next();
				if (nodeInfo == null)
				{
					break;
				}
				string localPart = nodeInfo.getLocalPart();
				if ("simpleType".Equals(localPart))
				{
					hasSimpleType = 1;
				}
			}
			// Without a nested simpleType the content type takes the complex type's base
			// fingerprint; e.g. base="xs:decimal" makes xs:decimal its base too. The null checks
			// cover a failed prepareAttributes.
			if (hasSimpleType == 0 && this.complexType != null && this.simpleTypeDef != null)
			{
				TypeReference baseTypeReference = new TypeReference(this.complexType.getBaseTypeFingerprint(), (EnterpriseConfiguration)this.getConfiguration(), this);
				this.simpleTypeDef.setBaseTypeReference(baseTypeReference);
			}
		}

		/// <summary>
		/// Every state from 0 to 6 is accepting, so a child sequence may end anywhere, including
		/// with no children at all.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 0 || state == 1 || state == 2 || state == 3 || state == 4 || state == 5 || state == 6;
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			// prepareAttributes found no containing complex type and has reported it.
			if (this.complexType == null)
			{
				return;
			}
			// Fingerprints of the facets seen so far that may appear only once.
			IntHashSet intHashSet = new IntHashSet();
			AxisIterator axisIterator = this.iterateAxis(3);
			while (true)
			{
				NodeImpl nodeImpl = (NodeImpl)axisIterator.next();
				if (nodeImpl == null)
				{
					break;
				}
				int fingerprint = nodeImpl.getFingerprint();
				bool isFacet = false;
				switch (fingerprint)
				{
				case StandardNames.XS_ANY_ATTRIBUTE:
				{
					AttributeWildcard wildcard = ((XSDAnyAttribute)nodeImpl).getWildcard();
					this.complexType.setAnyAttribute(wildcard);
					break;
				}
				case StandardNames.XS_ATTRIBUTE:
				{
					AttributeUse attributeUse = ((XSDAttribute)nodeImpl).getAttributeUse();
					this.complexType.addAttributeUse(attributeUse);
					break;
				}
				case StandardNames.XS_ATTRIBUTE_GROUP:
				{
					AttributeGroupReference attributeGroupReference = ((XSDAttributeGroup)nodeImpl).getAttributeGroupReference();
					this.complexType.addAttributeGroupReference(attributeGroupReference);
					break;
				}
				case StandardNames.XS_SIMPLE_TYPE:
				{
					// A nested simpleType becomes the content type's base instead of the complex
					// type's base used in validate.
					SimpleTypeDefinition simpleTypeDefinition = ((XSDSimpleType)nodeImpl).getSimpleTypeDefinition();
					TypeReference baseTypeReference = new TypeReference(simpleTypeDefinition.getFingerprint(), (EnterpriseConfiguration)this.getConfiguration(), this);
					this.simpleTypeDef.setBaseTypeReference(baseTypeReference);
					break;
				}
				case StandardNames.XS_ASSERT:
				{
					Assertion assertion = ((XSDAssert)nodeImpl).getAssertion();
					this.complexType.addAssertion(assertion);
					break;
				}
				case StandardNames.XS_ASSERTION:
				{
					// Under language version 10 the error is reported, but the assertion facet is
					// still built and added below.
					if (compiler.getLanguageVersion() == 10)
					{
						this.error("To use xs:assertion, you must set xsdversion=1.1");
					}
					Assertion assertion = ((XSDAssert)nodeImpl).getAssertion();
					AssertionFacet assertionFacet = new AssertionFacet(assertion);
					assertionFacet.setMessage(assertion.getMessage());
					if (this.simpleTypeDef != null)
					{
						this.simpleTypeDef.addFacet(assertionFacet);
					}
					break;
				}
				case StandardNames.XS_FRACTION_DIGITS:
				case StandardNames.XS_LENGTH:
				case StandardNames.XS_MAX_EXCLUSIVE:
				case StandardNames.XS_MAX_INCLUSIVE:
				case StandardNames.XS_MAX_LENGTH:
				case StandardNames.XS_MAX_SCALE:
				case StandardNames.XS_MIN_EXCLUSIVE:
				case StandardNames.XS_MIN_INCLUSIVE:
				case StandardNames.XS_MIN_LENGTH:
				case StandardNames.XS_MIN_SCALE:
				case StandardNames.XS_TOTAL_DIGITS:
				case StandardNames.XS_EXPLICIT_TIMEZONE:
				case StandardNames.XS_WHITE_SPACE:
					// A second occurrence, e.g. two maxLength children, is reported as an error,
					// and that facet is still added below.
					if (intHashSet.contains(fingerprint))
					{
						this.error("The " + nodeImpl.getDisplayName() + " facet must not appear more than once");
					}
					intHashSet.add(fingerprint);
					isFacet = true;
					break;
				// Enumeration and pattern may repeat, so they skip the duplicate check.
				case StandardNames.XS_ENUMERATION:
				case StandardNames.XS_PATTERN:
					isFacet = true;
					break;
				}
				if (isFacet)
				{
					Facet facet = ((XSDFacet)nodeImpl).getFacet();
					// A null facet is skipped, as is every facet when there is no content type.
					if (facet != null && this.simpleTypeDef != null)
					{
						this.simpleTypeDef.addFacet(facet);
					}
				}
			}
		}

		static XSDSimpleContentRestriction()
		{
			// From state 0, term 578 leads to state 4, whose list is state 0's list without 578,
			// so 578 is accepted only as the first child. Term 621 leads to state 6 and appears
			// only in states 0 and 4. The -1 entry leads to state 1.
			XSDSimpleContentRestriction.state0terms = new int[]
			{
				608,
				622,
				578,
				614,
				604,
				583,
				601,
				606,
				580,
				607,
				585,
				621,
				626,
				603,
				582,
				595,
				609,
				623,
				610,
				592,
				605,
				584,
				-1
			};
			XSDSimpleContentRestriction.state0targets = new int[]
			{
				1,
				1,
				4,
				1,
				1,
				1,
				1,
				1,
				2,
				1,
				5,
				6,
				1,
				1,
				3,
				1,
				1,
				1,
				1,
				1,
				1,
				5,
				1
			};
			XSDSimpleContentRestriction.state1terms = new int[]
			{
				608,
				622,
				614,
				604,
				583,
				601,
				606,
				580,
				607,
				585,
				626,
				603,
				582,
				595,
				609,
				623,
				610,
				592,
				605,
				584,
				-1
			};
			XSDSimpleContentRestriction.state1targets = new int[]
			{
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				2,
				1,
				5,
				1,
				1,
				3,
				1,
				1,
				1,
				1,
				1,
				1,
				5,
				1
			};
			// After 580 or 582 only 582 is accepted, and it always leads to state 3, so a run of
			// 582 terms ends the sequence.
			XSDSimpleContentRestriction.state2terms = new int[]
			{
				582
			};
			XSDSimpleContentRestriction.state2targets = new int[]
			{
				3
			};
			XSDSimpleContentRestriction.state3terms = new int[]
			{
				582
			};
			XSDSimpleContentRestriction.state3targets = new int[]
			{
				3
			};
			XSDSimpleContentRestriction.state4terms = new int[]
			{
				608,
				622,
				614,
				604,
				583,
				601,
				606,
				580,
				607,
				585,
				621,
				626,
				603,
				582,
				595,
				609,
				623,
				610,
				592,
				605,
				584,
				-1
			};
			XSDSimpleContentRestriction.state4targets = new int[]
			{
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				2,
				1,
				5,
				6,
				1,
				1,
				3,
				1,
				1,
				1,
				1,
				1,
				1,
				5,
				1
			};
			// State 5 is reached by 584 or 585 and accepts only 580, 582, 584 and 585.
			XSDSimpleContentRestriction.state5terms = new int[]
			{
				580,
				582,
				584,
				585
			};
			XSDSimpleContentRestriction.state5targets = new int[]
			{
				2,
				3,
				5,
				5
			};
			XSDSimpleContentRestriction.state6terms = new int[]
			{
				608,
				622,
				614,
				604,
				583,
				601,
				606,
				580,
				607,
				585,
				626,
				603,
				582,
				595,
				609,
				623,
				610,
				592,
				605,
				584,
				-1
			};
			XSDSimpleContentRestriction.state6targets = new int[]
			{
				1,
				1,
				1,
				1,
				1,
				1,
				1,
				2,
				1,
				5,
				1,
				1,
				3,
				1,
				1,
				1,
				1,
				1,
				1,
				5,
				1
			};
			XSDSimpleContentRestriction.stateTerms = new int[][]
			{
				XSDSimpleContentRestriction.state0terms,
				XSDSimpleContentRestriction.state1terms,
				XSDSimpleContentRestriction.state2terms,
				XSDSimpleContentRestriction.state3terms,
				XSDSimpleContentRestriction.state4terms,
				XSDSimpleContentRestriction.state5terms,
				XSDSimpleContentRestriction.state6terms
			};
			XSDSimpleContentRestriction.stateTargets = new int[][]
			{
				XSDSimpleContentRestriction.state0targets,
				XSDSimpleContentRestriction.state1targets,
				XSDSimpleContentRestriction.state2targets,
				XSDSimpleContentRestriction.state3targets,
				XSDSimpleContentRestriction.state4targets,
				XSDSimpleContentRestriction.state5targets,
				XSDSimpleContentRestriction.state6targets
			};
		}
	}
}
