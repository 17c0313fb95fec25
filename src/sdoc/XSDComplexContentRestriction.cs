/*
 * Handles a restriction element inside complex content. prepareAttributes finds the enclosing
 * complex type, marks it as derived by restriction and records a base type reference from the base
 * attribute. validate checks the child sequence against the static state tables, and postValidate
 * copies each child's compiled component into the complex type. The complexType field links these
 * phases: when prepareAttributes cannot find the containing type, the field stays null and
 * postValidate does nothing.
 */
namespace com.weldelia.sdoc
{
	using global::com.weldelia.config;
	using global::com.weldelia.schema;
	using global::net.sf.saxon.om;
	using global::net.sf.saxon.type;

	public class XSDComplexContentRestriction : SchemaElement
	{
		/// <summary>
		/// Set by prepareAttributes; it is null until then, or when no containing complex type was
		/// found.
		/// </summary>
		private UserComplexType complexType;

		public XSDComplexContentRestriction()
		{
			complexType = null;
		}

		public override void prepareAttributes()
		{
			try
			{
				complexType = getContainingComplexType();
			}
			catch (SchemaException ex)
			{
				// Attaches this element's location so the reported error points at it, then stops;
				// complexType stays null.
				ex.setLocator((javax.xml.transform.SourceLocator)this);
				error(ex);
				return;
			}
			complexType.setDerivationMethodName("restriction");
			complexType.setRestriction(true);
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[2];
			allowed[0] = "base";
			allowed[1] = "id";
			allowAttributes(attributeList, allowed);
			processId();
			// Without a base attribute, no base reference is set here.
			string value = attributeList.getValue("", "base");
			if (value != null)
			{
				int fingerprint;
				try
				{
					fingerprint = getFingerprint(value, false);
				}
				catch (SchemaException ex)
				{
					// An unresolvable name is reported, and no base reference is recorded.
					error(ex.getMessage());
					return;
				}
				// Fingerprints 634 and 633 only warn, while 632 and 630 are errors; in every case
				// control falls through and the reference is still stored.
				if (fingerprint == 634 || fingerprint == 633)
				{
					warning("Type " + value + " is recognized by Saxon but is not interoperable");
				}
				else if (fingerprint == 632 || fingerprint == 630)
				{
					error("Type " + value + " cannot be used as a base type");
				}
				TypeReference typeReference = new TypeReference(fingerprint, (EnterpriseConfiguration)getConfiguration(), this);
				complexType.setBaseTypeReference(typeReference);
			}
		}

		public override void validate(SchemaCompiler compiler)
		{
			checkContentModel(XSDComplexContentRestriction.stateTerms, XSDComplexContentRestriction.stateTargets);
		}

		/// <summary>
		/// Every state is accepted as an ending, so any prefix of a valid child sequence passes,
		/// including no children at all.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return true;
		}

		public override void postValidate(SchemaCompiler compiler)
		{
			if (complexType == null)
			{
				return;
			}
			// Children are visited in document order; fingerprints not listed below, such as 578,
			// are skipped.
			AxisIterator children = iterateAxis(Axis.CHILD);
			while (true)
			{
				NodeInfo nodeInfo = (NodeInfo)children.next();
				if (nodeInfo == null)
				{
					break;
				}
				switch (nodeInfo.getFingerprint())
				{
				// These three fingerprints, and 596 below, all set the particle. The tables let at
				// most one of them occur, since neither state 2 nor any state reachable from it
				// lists them.
				case 576:
				case 586:
				case 617:
					complexType.setParticle(((XSDCompositor)nodeInfo).getModelGroupParticle());
					break;
				case 580:
				{
					AttributeWildcard wildcard = ((XSDAnyAttribute)nodeInfo).getWildcard();
					complexType.setAnyAttribute(wildcard);
					break;
				}
				case 582:
				{
					Assertion assertion = ((XSDAssert)nodeInfo).getAssertion();
					complexType.addAssertion(assertion);
					break;
				}
				case 584:
				{
					AttributeUse attributeUse = ((XSDAttribute)nodeInfo).getAttributeUse();
					complexType.addAttributeUse(attributeUse);
					break;
				}
				case 585:
				{
					AttributeGroupReference attributeGroupReference = ((XSDAttributeGroup)nodeInfo).getAttributeGroupReference();
					complexType.addAttributeGroupReference(attributeGroupReference);
					break;
				}
				case 596:
				{
					ModelGroupParticle groupReference = ((XSDGroup)nodeInfo).getGroupReference();
					complexType.setParticle(groupReference);
					break;
				}
				case 610:
				{
					ElementWildcard elementWildcard = ((XSDOpenContent)nodeInfo).getElementWildcard();
					// An open-content child with no element wildcard passes null as the wildcard,
					// along with its mode.
					Wildcard wildcard2 = (elementWildcard == null) ? null : elementWildcard.getWildcard();
					string mode = ((XSDOpenContent)nodeInfo).getMode();
					complexType.setOpenContentWildcard(wildcard2, mode, true);
					break;
				}
				}
			}
		}

		/// <summary>
		/// Builds the content model as parallel arrays: for state n, stateTerms[n][i] is an allowed
		/// child fingerprint and stateTargets[n][i] is the state reached after it. Example: from
		/// state 0, 578 leads to 5, then 610 to 4, then 586 to 2, then 584 to 1, then 582 to 6,
		/// where only 582 may repeat.
		/// </summary>
		static XSDComplexContentRestriction()
		{
			int[] state0terms = new int[10]
			{
				586,
				617,
				582,
				610,
				578,
				585,
				580,
				576,
				584,
				596
			};
			XSDComplexContentRestriction.state0terms = state0terms;
			int[] state0targets = new int[10]
			{
				2,
				2,
				6,
				4,
				5,
				1,
				3,
				2,
				1,
				2
			};
			XSDComplexContentRestriction.state0targets = state0targets;
			int[] state1terms = new int[4]
			{
				584,
				585,
				580,
				582
			};
			XSDComplexContentRestriction.state1terms = state1terms;
			int[] state1targets = new int[4]
			{
				1,
				1,
				3,
				6
			};
			XSDComplexContentRestriction.state1targets = state1targets;
			int[] state2terms = new int[4]
			{
				584,
				585,
				580,
				582
			};
			XSDComplexContentRestriction.state2terms = state2terms;
			int[] state2targets = new int[4]
			{
				1,
				1,
				3,
				6
			};
			XSDComplexContentRestriction.state2targets = state2targets;
			int[] state3terms = new int[1]
			{
				582
			};
			XSDComplexContentRestriction.state3terms = state3terms;
			int[] state3targets = new int[1]
			{
				6
			};
			XSDComplexContentRestriction.state3targets = state3targets;
			// State 4 is reached only after 610 and requires one of the four particle fingerprints
			// next.
			int[] state4terms = new int[4]
			{
				596,
				586,
				576,
				617
			};
			XSDComplexContentRestriction.state4terms = state4terms;
			int[] state4targets = new int[4]
			{
				2,
				2,
				2,
				2
			};
			XSDComplexContentRestriction.state4targets = state4targets;
			// State 5 is state 0 without 578, so 578 can appear only as the first child.
			int[] state5terms = new int[9]
			{
				586,
				617,
				582,
				610,
				585,
				580,
				576,
				584,
				596
			};
			XSDComplexContentRestriction.state5terms = state5terms;
			int[] state5targets = new int[9]
			{
				2,
				2,
				6,
				4,
				1,
				3,
				2,
				1,
				2
			};
			XSDComplexContentRestriction.state5targets = state5targets;
			int[] state6terms = new int[1]
			{
				582
			};
			XSDComplexContentRestriction.state6terms = state6terms;
			int[] state6targets = new int[1]
			{
				6
			};
			XSDComplexContentRestriction.state6targets = state6targets;
			int[][] stateTerms = new int[][]
			{
				XSDComplexContentRestriction.state0terms,
				XSDComplexContentRestriction.state1terms,
				XSDComplexContentRestriction.state2terms,
				XSDComplexContentRestriction.state3terms,
				XSDComplexContentRestriction.state4terms,
				XSDComplexContentRestriction.state5terms,
				XSDComplexContentRestriction.state6terms
			};
			XSDComplexContentRestriction.stateTerms = stateTerms;
			int[][] stateTargets = new int[][]
			{
				XSDComplexContentRestriction.state0targets,
				XSDComplexContentRestriction.state1targets,
				XSDComplexContentRestriction.state2targets,
				XSDComplexContentRestriction.state3targets,
				XSDComplexContentRestriction.state4targets,
				XSDComplexContentRestriction.state5targets,
				XSDComplexContentRestriction.state6targets
			};
			XSDComplexContentRestriction.stateTargets = stateTargets;
		}

		private static int[][] stateTerms;

		private static int[][] stateTargets;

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
	}
}
