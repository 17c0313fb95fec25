/*
 * Processes an extension element that derives a complex type from a named base type, working on
 * the complex type that contains it. prepareAttributes must run first: it finds that complex type,
 * marks its derivation method as "extension", reads the required base attribute into a type
 * reference, and records whether the parent is simple content. validate checks the order of the
 * children against static per-state transition tables, and in simple content it also rejects
 * certain child kinds. postValidate then copies each child's compiled component onto the complex
 * type.
 */
using com.weldelia.schema.sdoc;
using System;
using net.sf.saxon.type;
using IKVM.Attributes;

#pragma warning disable 1591

namespace com.weldelia.schema.sdoc
{
	public class XSDExtension : SchemaElement
	{
		private UserComplexType complexType;

		private bool isSimpleContent;

		/// <summary>
		/// Each stateNterms array pairs index by index with stateNtargets: the child fingerprint at
		/// position j moves the content model to the state stored at position j of the targets.
		/// </summary>
		private static readonly int[] state0terms;

		private static readonly int[] state0targets;

		private static readonly int[] state1terms;

		private static readonly int[] state1targets;

		private static readonly int[] state2terms;

		private static readonly int[] state2targets;

		private static readonly int[] state3terms;

		private static readonly int[] state3targets;

		private static readonly int[] state4terms;

		private static readonly int[] state4targets;

		private static readonly int[] state5terms;

		private static readonly int[] state5targets;

		private static readonly int[] state6terms;

		private static readonly int[] state6targets;

		private static readonly int[][] stateTerms;

		private static readonly int[][] stateTargets;

		public static void NoOpPlaceholder()
		{
		}

		/// <summary>
		/// complexType stays null until prepareAttributes finds the containing type, and
		/// postValidate checks for that null.
		/// </summary>
		public XSDExtension()
			: base()
		{
			complexType = null;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void prepareAttributes()
		{
			try
			{
				complexType = getContainingComplexType();
			}
			catch (SchemaException e)
			{
				// If the containing type cannot be found, the error is reported and complexType
				// stays null, so the rest of attribute processing is skipped.
				e.setLocator(this);
				error(e);
				return;
			}
			isSimpleContent = getParent() is XSDSimpleContent;
			complexType.setDerivationMethodName("extension");
			net.sf.saxon.om.AttributeCollection attributes = getAttributeList();
			string[] array = new string[2] { "base", "id" };
			allowAttributes(attributes, array);
			// The base attribute is looked up in no namespace, and it is the only required
			// attribute here; when it is absent the method returns before processId.
			string @base = attributes.getValue("", "base");
			if (@base != null)
			{
				int baseUType;
				try
				{
					// A failure to resolve the base name is reported and ends the method, so no
					// base type reference is set.
					baseUType = getFingerprint(@base, false);
				}
				catch (SchemaException ee)
				{
					error(ee.getMessage());
					return;
				}
				checkPermittedType(baseUType, @base, "a base type");
				// The base type is stored as a reference built from its fingerprint rather than as
				// a resolved type.
				TypeReference trr = new TypeReference(baseUType, complexType.getConfiguration(), this);
				complexType.setBaseTypeReference(trr);
			}
			else
			{
				missingAttribute("base");
				return;
			}
			processId();
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void validate(SchemaCompiler compiler)
		{
			// Walks the children through the transition tables built in the static constructor.
			checkContentModel(stateTerms, stateTargets, false);
			if (isSimpleContent)
			{
				net.sf.saxon.tree.iter.AxisIterator children = iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
				net.sf.saxon.om.NodeInfo child;
				// Stops at the first offending child, so at most one such error is reported for
				// each element.
				while ((child = children.next()) != null)
				{
					switch (child.getFingerprint())
					{
					case 576:
					case 586:
					case 596:
					case 619:
						string localName = child.getLocalPart();
						// Chooses the article from the local name, giving "An" only for "all".
						error((!localName.Equals("all") ? "A" : "An") + ' ' + net.sf.saxon.trans.Err.wrap(java.lang.CharSequence.Cast(localName), 1) + " model group cannot appear in simple content");
						return;
					case 612:
						error("An <openContent> element cannot appear in simple content");
						return;
					}
				}
			}
		}

		/// <summary>
		/// Every state counts as an accepting end state, so the children may stop after any
		/// accepted child, including when there are none.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return true;
		}

		[Throws(new string[] { "net.sf.saxon.type.SchemaException" })]
		public override void postValidate(SchemaCompiler compiler)
		{
			// Null when prepareAttributes could not locate the containing complex type.
			if (complexType == null)
			{
				return;
			}
			net.sf.saxon.tree.iter.AxisIterator children = iterateAxis(net.sf.saxon.om.AxisInfo.CHILD);
			net.sf.saxon.om.NodeInfo child;
			while ((child = children.next()) != null)
			{
				switch (child.getFingerprint())
				{
				case 576:
				case 586:
				case 619:
					{
						// Compositor children and group references (fingerprint 596) both go
						// through setParticle, so each one replaces the particle set earlier.
						ModelGroupParticle content = ((XSDCompositor)child).getModelGroupParticle();
						complexType.setParticle(content);
						break;
					}
				case 580:
					{
						AttributeWildcard wc2 = ((XSDAnyAttribute)child).getWildcard();
						complexType.setAnyAttribute(wc2);
						break;
					}
				case 582:
					{
						Assertion assertion = ((XSDAssert)child).getAssertion();
						complexType.addAssertion(assertion);
						break;
					}
				case 584:
					{
						AttributeUse attr = ((XSDAttribute)child).getAttributeUse();
						complexType.addAttributeUse(attr);
						break;
					}
				case 585:
					{
						AttributeGroupReference groupRef = ((XSDAttributeGroup)child).getAttributeGroupReference();
						complexType.addAttributeGroupReference(groupRef);
						break;
					}
				case 596:
					{
						ModelGroupParticle groupParticle = ((XSDGroup)child).getGroupReference();
						complexType.setParticle(groupParticle);
						break;
					}
				case 612:
					{
						ElementWildcard content2 = ((XSDOpenContent)child).getElementWildcard();
						// An open-content element with no element wildcard passes a null wildcard.
						Wildcard wc = ((content2 != null) ? content2.getWildcard() : null);
						string mode = ((XSDOpenContent)child).getMode();
						complexType.setOpenContentWildcard(wc, mode, true);
						break;
					}
				}
			}
		}

		static XSDExtension()
		{
			SchemaElement.NoOperation();
			// Read as a table: from state 0 a child with fingerprint 578 goes to state 5, which
			// holds the state 0 terms except 578, so that child is accepted only as the first
			// child. Fingerprint 582 always leads to state 6, which accepts only 582, so no other
			// child can follow it.
			state0terms = new int[] { 586, 619, 582, 612, 578, 585, 580, 576, 584, 596 };
			state0targets = new int[] { 2, 2, 6, 4, 5, 1, 3, 2, 1, 2 };
			state1terms = new int[] { 584, 585, 580, 582 };
			state1targets = new int[] { 1, 1, 3, 6 };
			state2terms = new int[] { 584, 585, 580, 582 };
			state2targets = new int[] { 1, 1, 3, 6 };
			state3terms = new int[] { 582 };
			state3targets = new int[] { 6 };
			state4terms = new int[] { 584, 596, 586, 585, 576, 580, 619, 582 };
			state4targets = new int[] { 1, 2, 2, 1, 2, 3, 2, 6 };
			state5terms = new int[] { 586, 619, 582, 612, 585, 580, 576, 584, 596 };
			state5targets = new int[] { 2, 2, 6, 4, 1, 3, 2, 1, 2 };
			state6terms = new int[] { 582 };
			state6targets = new int[] { 6 };
			stateTerms = new int[][] { state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms };
			stateTargets = new int[][] { state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets };
		}
	}
}
