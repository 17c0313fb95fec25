/*
 * Handles a complex-content restriction element of a schema document. prepareAttributes finds the
 * enclosing complex type, marks it as derived by restriction and turns the optional base attribute
 * into a TypeReference. validate checks the children against the seven-state table built by the
 * static constructor. postValidate then walks the children and hands each child's compiled
 * component to the complex type. The complexType field is the state shared by these methods, and
 * it stays null when prepareAttributes could not find a containing type.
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
using com.weldelia.schema.regex;
using IKVM.Runtime;

namespace com.weldelia.schema.sdoc
{
	
	public class XSDComplexContentRestriction:SchemaElement
	{
		/// <summary>
		/// Set once in prepareAttributes; it is still null if the containing-type lookup threw,
		/// which is why postValidate and getComplexType callers must allow for null.
		/// </summary>
		private UserComplexType complexType;
		public override void  prepareAttributes()
		{
			try
			{
				complexType = getContainingComplexType();
			}
			catch (SchemaException e)
			{
				((javax.xml.transform.TransformerException) e).setLocator(this);
				// The exception is given this element as its locator before being reported, and
				// the early return leaves complexType null.
				error(e);
				return ;
			}
			// The derivation is recorded before base is read, so the type is marked as a
			// restriction even when base is absent or fails to resolve.
			complexType.setDerivationMethodName("restriction");
			complexType.setRestriction(true);
			AttributeCollection atts = getAttributeList();
			
			allowAttributes(atts, new System.String[]{"base", "id"});
			
			processId();
			
			System.String baseAtt = atts.getValue("", "base");
			// base is optional here: without it this method sets no base type reference.
			if (baseAtt != null)
			{
				int baseTypeCode;
				try
				{
					// A name that cannot be resolved is reported by message only, and the method
					// returns with no base reference set.
					baseTypeCode = getFingerprint(baseAtt, false);
				}
				catch (SchemaException e)
				{
					error(e.Message);
					return ;
				}
				// Two fixed fingerprints draw a warning and two others draw an error; in every
				// case the code goes on to build and store the base reference.
				if (baseTypeCode == 634 || baseTypeCode == 633)
				{
					warning("Type " + baseAtt + " is recognized by Saxon but is not interoperable");
				}
				else if (baseTypeCode == 632 ||
				         baseTypeCode == 630)
				{
					error("Type " + baseAtt + " cannot be used as a base type");
				}
				// The reference is built from the fingerprint, the configuration and this element
				// as locator, not from a resolved type object.
				TypeReference baseType = new TypeReference(baseTypeCode, 
					(EnterpriseConfiguration) getConfiguration(), this);
				complexType.setBaseTypeReference(baseType);
			}  
		}
		
		/// <summary>
		/// Transition rows for the child content check: for each state N, stateNterms and
		/// stateNtargets are parallel arrays of equal length, pairing the i-th child fingerprint
		/// with the i-th next state.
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
		static XSDComplexContentRestriction()
		{
			// Example: from state 0, term 580 leads to state 3, whose only term 582 leads to state
			// 6, which again admits only 582. Rows 1 and 2 are identical, as are rows 3 and 6.
			state0terms = new int[]{586, 619, 582, 612, 578, 585, 580, 576, 584, 596};
			state0targets = new int[]{2, 2, 6, 4, 5, 1, 3, 2, 1, 2};
			state1terms = new int[]{584, 585, 580, 582};
			state1targets = new int[]{1, 1, 3, 6};
			state2terms = new int[]{584, 585, 580, 582};
			state2targets = new int[]{1, 1, 3, 6};
			state3terms = new int[]{582};
			state3targets = new int[]{6};
			state4terms = new int[]{596, 586, 576, 619};
			state4targets = new int[]{2, 2, 2, 2};
			state5terms = new int[]{586, 619, 582, 612, 585, 580, 576, 584, 596};
			state5targets = new int[]{2, 2, 6, 4, 1, 3, 2, 1, 2};
			state6terms = new int[]{582};
			state6targets = new int[]{6};
			// A state number is the index into these arrays, so row order matters; every target
			// lies in 1 to 6, so state 0 is never re-entered.
			stateTerms = new int[][]{state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms};
			stateTargets = new int[][]{state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets};
		}
		
		public override void  validate(SchemaCompiler compiler)
		{
			checkContentModel(stateTerms, stateTargets, false);
		}
		
		/// <summary>
		/// Returns true for every state number, so whatever state the check stops in, including
		/// state 0 with no children, counts as final.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return true;
		}
		
		/// <summary>
		/// Returns null when prepareAttributes found no containing complex type.
		/// </summary>
		public virtual net.sf.saxon.type.ComplexType getComplexType()
		{
			return this.complexType;
		}

        public override void postValidate(com.weldelia.schema.sdoc.SchemaCompiler compiler)
        {
            // Nothing to attach to when prepareAttributes failed; its error was already reported.
            if (complexType == null)
            {
                return;
            }

            // Children are visited in document order and cast by fingerprint to the element class
            // whose component they supply; fingerprints with no case are ignored here.
            AxisIterator kids = iterateAxis(Axis.CHILD);
            while (true)
            {
                NodeInfo child = kids.next();
                if (child == null)
                    break;
                int fingerprint = child.getFingerprint();
                switch (fingerprint)
                {
                    case 580:
                        {
                            AttributeWildcard wildcard = ((com.weldelia.schema.sdoc.XSDAnyAttribute)child).getWildcard();
                            complexType.setAnyAttribute(wildcard);
                            break;
                        }
                    case 582:
                        {
                            Assertion assertion = ((com.weldelia.schema.sdoc.XSDAssert)child).getAssertion();
                            complexType.addAssertion(assertion);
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
                    case 612:
                        {
                            com.weldelia.schema.sdoc.XSDOpenContent oc = (com.weldelia.schema.sdoc.XSDOpenContent)child;
                            ElementWildcard wc = oc.getElementWildcard();
                            // An open-content child with no element wildcard passes a null
                            // wildcard, and its mode is still applied.
                            Wildcard x = (wc == null ? null : wc.getWildcard());
                            String mode = oc.getMode();
                            complexType.setOpenContentWildcard(x, mode, true);
                            break;
                        }
                    // Three fingerprints share one path: each such child is an XSDCompositor, and
                    // its model group particle becomes the type's particle.
                    case 576:
                    case 586:
                    case 619:
                        {
                            complexType.setParticle(((com.weldelia.schema.sdoc.XSDCompositor)child).getModelGroupParticle());
                            break;
                        }
                    case 596:
                        {
                            // A group child supplies the particle through XSDGroup rather than
                            // XSDCompositor.
                            ModelGroupParticle group = ((XSDGroup)child).getGroupReference();
                            complexType.setParticle(group);
                            break;
                        }
                }
            }
        }
	}
}
