/*
 * Handles an XML Schema extension element: it records the derivation and base type on the complex
 * type that contains it, checks its children, and then passes the components those children built
 * to that complex type. prepareAttributes must run first, because it finds complexType and sets
 * isSimpleContent, which validate and postValidate then read. validate checks the order of
 * children against the state tables built in the static constructor. For simple content it also
 * rejects model groups and open content. postValidate runs once the children have built their own
 * components and copies each one onto complexType.
 */
using System;
namespace com.weldelia.sdoc
{
	public class XSDExtension : SchemaElement
	{
		private const int XSD_ALL = 576;
		private const int XSD_ANY_ATTRIBUTE = 580;
		private const int XSD_ASSERT = 582;
		private const int XSD_ATTRIBUTE = 584;
		private const int XSD_ATTRIBUTE_GROUP = 585;
		private const int XSD_CHOICE = 586;
		private const int XSD_GROUP = 596;
		private const int XSD_OPEN_CONTENT = 610;
		private const int XSD_SEQUENCE = 617;
		
		/// <summary>
		/// Null until prepareAttributes finds the containing complex type; it stays null if that
		/// lookup fails, and postValidate then does nothing.
		/// </summary>
		private com.weldelia.schema.UserComplexType complexType;
		private bool isSimpleContent;
		/// <summary>
		/// Seven parallel tables indexed by state 0 to 6; each stateTerms row has the same length
		/// as the stateTargets row at the same index, and every target value lies between 1 and 6.
		/// </summary>
		private new static readonly int[][] stateTerms;
		private new static readonly int[][] stateTargets;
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
		
		public XSDExtension() : base()
		{
			complexType = null;
		}
		
		public override void  prepareAttributes()
		{
			try
			{
				// If the lookup throws, the error is reported against this element and the method
				// returns before anything else is set, so isSimpleContent keeps its default of
				// false.
				complexType = getContainingComplexType();
			}
			catch (net.sf.saxon.type.SchemaException e)
			{
				e.setLocator(this);
				error(e);
				return ;
			}
			isSimpleContent = getParent() is XSDSimpleContent;
			// The derivation method is recorded as soon as the complex type is known, before any
			// attribute is checked, so it is set even if base turns out to be missing.
			complexType.setDerivationMethodName("extension");
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			allowAttributes(atts, new System.String[]{"base", "id"});
			System.String b = atts.getValue("", "base");
			if (b != null)
			{
				int baseCode;
				try
				{
					// A base name that cannot be resolved is reported, and no type reference is
					// made.
					baseCode = getFingerprint(b, false);
				}
				catch (net.sf.saxon.type.SchemaException err)
				{
					error(err.getMessage());
					return ;
				}
				checkPermittedType(baseCode, b, "a base type");
				com.weldelia.schema.TypeReference baseTypeRef = new com.weldelia.schema.TypeReference(baseCode, complexType.getConfiguration(), this);
				complexType.setBaseTypeReference(baseTypeRef);
			}
			else
			{
				// Without a base attribute the method returns at once, so no base type reference
				// is set on the complex type.
				missingAttribute("base");
				return ;
			}
			
			processId();
		}
		
		public override void  validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// Because isFinalState returns true for every state, this check can only object to a
			// child that is out of order, never to content that stops early.
			checkContentModel(stateTerms, stateTargets);
			if (isSimpleContent)
			{
				net.sf.saxon.om.AxisIterator e = iterateAxis((System.Byte) net.sf.saxon.om.Axis.CHILD);
				while (true)
				{
					net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo) e.next();
					if (node == null)
					{
						break;
					}
					// The scan stops at the first forbidden child, so at most one such error is
					// reported for each element.
					switch (node.getFingerprint())
					{
						
						case XSD_GROUP: 
						case XSD_SEQUENCE: 
						case XSD_CHOICE: 
						case XSD_ALL:  {
							System.String nodeName = node.getLocalPart();
							// The article follows the local name: "all" gives "An <all> model
							// group…", while "sequence" gives "A <sequence> model group…".
							error(("all".Equals(nodeName) ? "An" : "A") + ' ' + net.sf.saxon.trans.Err.wrap(nodeName, net.sf.saxon.trans.Err.ELEMENT) + " model group cannot appear in simple content");
							return ;
						}
						
						case XSD_OPEN_CONTENT: 
							error("An <openContent> element cannot appear in simple content");
							return ;
						
						default: 
							break;
						
					}
				}
			}
		}
		
		protected internal override bool isFinalState(int state)
		{
			// Every state of the content model is accepted as an end state, including state 0, so
			// an extension with no children passes.
			return true;
		}
		
		public override void  postValidate(com.weldelia.schema.SchemaCompiler compiler)
		{
			if (complexType == null)
				return ;
			net.sf.saxon.om.AxisIterator e = iterateAxis((System.Byte) net.sf.saxon.om.Axis.CHILD);
			while (true)
			{
				net.sf.saxon.om.NodeInfo node = (net.sf.saxon.om.NodeInfo) e.next();
				if (node == null)
				{
					break;
				}
				// Each child element is matched by fingerprint and cast to its element class, and
				// the component that class built is handed to complexType; annotations and any
				// other children fall to the default case and are ignored.
				switch (node.getFingerprint())
				{
					
					case XSD_SEQUENCE: 
					case XSD_CHOICE: 
					case XSD_ALL:  {
						com.weldelia.schema.ModelGroupParticle particle = ((XSDCompositor) node).getModelGroupParticle();
						complexType.setParticle(particle);
						break;
					}
					
					case XSD_GROUP: 
					{
						com.weldelia.schema.ModelGroupParticle particle = ((XSDGroup) node).getGroupReference();
						complexType.setParticle(particle);
						break;
					}
					
					case XSD_ATTRIBUTE: 
					{
						com.weldelia.schema.AttributeUse attributeUse = ((XSDAttribute) node).getAttributeUse();
						complexType.addAttributeUse(attributeUse);
						break;
					}
					
					case XSD_ATTRIBUTE_GROUP: 
					{
						com.weldelia.schema.AttributeGroupReference attributeGroupRef = ((XSDAttributeGroup) node).getAttributeGroupReference();
						complexType.addAttributeGroupReference(attributeGroupRef);
						break;
					}
					
					case XSD_ANY_ATTRIBUTE: 
					{
						com.weldelia.schema.AttributeWildcard wildcard = ((XSDAnyAttribute) node).getWildcard();
						complexType.setAnyAttribute(wildcard);
						break;
					}
					
					case XSD_ASSERT: 
					{
						com.weldelia.schema.Assertion a = ((XSDAssert) node).getAssertion();
						complexType.addAssertion(a);
						break;
					}
					
					case XSD_OPEN_CONTENT: 
					{
						com.weldelia.schema.ElementWildcard elementWildcard = ((XSDOpenContent) node).getElementWildcard();
						// An open content element with no wildcard passes a null wildcard along
						// with its mode.
						com.weldelia.schema.Wildcard w = elementWildcard == null ? null : elementWildcard.getWildcard();
						System.String mode = ((XSDOpenContent) node).getMode();
						complexType.setOpenContentWildcard(w, mode, true);
						break;
					}
					
					default: 
						break;
					
				}
			}
		}
		
		static XSDExtension()
		{
			// For example, state 3 accepts only the value that equals XSD_ASSERT and moves to
			// state 6, and state 6 accepts only that same value and stays in state 6, so once
			// those states are reached only assertions may follow.
			state0terms = new int[]{586, 617, 582, 610, 578, 585, 580, 576, 584, 596};
			state0targets = new int[]{2, 2, 6, 4, 5, 1, 3, 2, 1, 2};
			state1terms = new int[]{584, 585, 580, 582};
			state1targets = new int[]{1, 1, 3, 6};
			state2terms = new int[]{584, 585, 580, 582};
			state2targets = new int[]{1, 1, 3, 6};
			state3terms = new int[]{582};
			state3targets = new int[]{6};
			state4terms = new int[]{584, 596, 586, 585, 576, 580, 617, 582};
			state4targets = new int[]{1, 2, 2, 1, 2, 3, 2, 6};
			state5terms = new int[]{586, 617, 582, 610, 585, 580, 576, 584, 596};
			state5targets = new int[]{2, 2, 6, 4, 1, 3, 2, 1, 2};
			state6terms = new int[]{582};
			state6targets = new int[]{6};
			stateTerms = new int[][]{state0terms, state1terms, state2terms, state3terms, state4terms, state5terms, state6terms};
			stateTargets = new int[][]{state0targets, state1targets, state2targets, state3targets, state4targets, state5targets, state6targets};
		}
	}
}
