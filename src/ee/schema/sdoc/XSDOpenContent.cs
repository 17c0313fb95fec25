/*
 * Models an xs:openContent schema element. prepareAttributes reads and checks the optional mode
 * attribute, and validate then checks the children against a small state table and takes the
 * wildcard from an xs:any child. The mode starts as interleave and is replaced only by a valid
 * attribute value. When validate returns normally, either a wildcard is present or the mode is
 * none. Callers read the result through getMode and getElementWildcard.
 */
namespace com.weldelia.ee.schema.sdoc
{
	public class XSDOpenContent : AnnotationParent
	{
		public static void __clinit()
		{
			
		}
		
		static XSDOpenContent()
		{
			// Calling the base type's static method first forces its static initialization to run
			// before this type's tables are built.
			AnnotationParent.__clinit();
			// Transition table for checkContentModel: entry i of stateTerms lists the child terms
			// allowed in state i, and the same entry of stateTargets gives the state each term
			// leads to. From state 0, term 578 goes to state 1 and 579 goes to state 2. From state
			// 1, only 579 goes to state 2. State 2 allows nothing further, so each term may appear
			// at most once and in that order.
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state0terms = new int[]{578, 579};
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state0targets = new int[]{1, 2};
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state1terms = new int[]{579};
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state1targets = new int[]{2};
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state2terms = new int[0];
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state2targets = new int[0];
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.stateTerms = new int[][]{global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state0terms, global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state1terms, global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state2terms};
			global::com.weldelia.ee.schema.sdoc.XSDOpenContent.stateTargets = new int[][]{global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state0targets, global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state1targets, global::com.weldelia.ee.schema.sdoc.XSDOpenContent.state2targets}
			;
		}
		
		/// <summary>
		/// Set to interleave by the constructor, replaced only by a valid mode attribute, and
		/// forced to none by validate when no wildcard is found.
		/// </summary>
		private string mode;
		
		/// <summary>
		/// Null until validate finds an xs:any child while the mode is not none.
		/// </summary>
		private ElementWildcard wildcard;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[] state0terms;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[] state0targets;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[] state1terms;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[] state1targets;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[] state2terms;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[] state2targets;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[][] stateTerms;
		
		[global::IKVM.Attributes.ModifiersAttribute(global::IKVM.Attributes.Modifiers.Private | global::IKVM.Attributes.Modifiers.Static | global::IKVM.Attributes.Modifiers.Final)]
		private static int[][] stateTargets;
		
		public XSDOpenContent() : 
				base()
		{
			this.mode = "interleave";
		}
		
		public virtual ElementWildcard getElementWildcard()
		{
			return this.wildcard;
		}
		
		public virtual string getMode()
		{
			return this.mode;
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void prepareAttributes()
		{
			global::net.sf.saxon.om.AttributeCollection atts = this.getAttributeList();
			string[] allowed = new string[]{"id", "mode"};
			this.allowAttributes(atts, allowed);
			this.processId();
			global::java.lang.CharSequence modeValue = global::java.lang.CharSequence.Cast(atts.getValue("", "mode"));
			string m = global::net.sf.saxon.value.Whitespace.trim(modeValue);
			if (m != null)
			{
				// The value is compared after whitespace trimming, so ' suffix ' is accepted as
				// suffix. Any other value is reported and the current mode is kept.
				if ((m != "interleave" && m != "suffix" && m != "none"))
				{
					this.invalidAttributeValue("mode", m, "Must be \'interleave\' or \'suffix\' or \'none");
				}
				else
				{
					this.mode = m;
				}
			}
		}
		
		/// <exception cref="global::net.sf.saxon.type.SchemaException">
		/// </exception>
		public override void validate(SchemaCompiler compiler)
		{
			// Checks the order and count of children against the state table, so the loop below
			// only has to pick out the xs:any child.
			this.checkContentModel(global::com.weldelia.ee.schema.sdoc.XSDOpenContent.stateTerms, global::com.weldelia.ee.schema.sdoc.XSDOpenContent.stateTargets, false);
			global::net.sf.saxon.tree.iter.AxisIterator kids = this.iterateAxis((byte) 3);
			global::net.sf.saxon.tree.linked.NodeImpl child;
			while ((child = ((global::net.sf.saxon.tree.linked.NodeImpl) kids.next())) != null)
			{
				switch (child.getFingerprint())
				{
				
					case net.sf.saxon.om.StandardNames.XS_ANY: 
					{
						// With mode none, an xs:any child is reported and its wildcard is not
						// taken, so wildcard stays null.
						if (("none" == this.mode))
						{
							this.error("When mode=\'none\', the <xs:openContent> element must not have an <xs:any> child element");
						}
						else
						{
							this.wildcard = ((XSDAny) child).getElementWildcard();
						}
						break;
					}
				
				}
			}
			// Falling back to none keeps getMode consistent with a null wildcard for later
			// callers.
			if ((this.wildcard == null) && ("none" != this.mode))
			{
				this.error("Except when mode=\'none\', the <xs:openContent> element must have an <xs:any> child element");
				this.mode = "none";
			}
		}
		
		protected internal override bool isFinalState(int state)
		{
			// Every state is final, so an empty openContent, or one that stops after the first
			// term, passes the content model check. A missing xs:any is caught separately in
			// validate.
			return (state == 0 || state == 1 || state == 2);
		}
	}
}
