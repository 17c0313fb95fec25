/*
 * Parses an xs:openContent element. prepareAttributes checks the mode, which defaults to
 * "interleave". validate checks the children against a three-state table, then takes the element
 * wildcard from an xs:any child. After validate, a wildcard is present exactly when the mode is
 * not "none", because a missing wildcard forces the mode to "none" and an xs:any child under
 * "none" is never read. getMode and getElementWildcard expose these results.
 */
using IKVM.Attributes;
using System;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.tree.iter;
using net.sf.saxon.value;

namespace com.weldelia.schema.sdoc
{
	public class XSDOpenContent : AnnotationParent
	{
		private string mode;
		private ElementWildcard wildcard;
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
		/// <summary>
		/// stateTerms[s] lists the child fingerprints allowed in state s, and stateTargets[s] gives
		/// the state each leads to, in the same order; both are passed to checkContentModel.
		/// </summary>
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTerms;
		[Modifiers(Modifiers.Private | Modifiers.Static | Modifiers.Final)]
		private static int[][] stateTargets;

		public XSDOpenContent()
		{
			mode = "interleave";
		}

		public virtual ElementWildcard getElementWildcard()
		{
			return wildcard;
		}

		public virtual string getMode()
		{
			return mode;
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void prepareAttributes()
		{
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[2] { "id", "mode" };
			allowAttributes(attributeList, allowed);
			processId();
			object modeAtt = attributeList.getValue("", "mode");
			// The value is trimmed before comparison; a null result leaves the default mode in
			// place.
			string modeValue = Whitespace.trim(java.lang.CharSequence.Cast(modeAtt));
			if (modeValue == null)
			{
				return;
			}
			if (java.lang.String.instancehelper_equals(modeValue, "interleave") || java.lang.String.instancehelper_equals(modeValue, "suffix") || java.lang.String.instancehelper_equals(modeValue, "none"))
			{
				mode = modeValue;
				return;
			}
			// After this error the mode stays "interleave".
			invalidAttributeValue("mode", modeValue, "Must be 'interleave' or 'suffix' or 'none'");
		}

		[Throws("net.sf.saxon.type.SchemaException")]
		public override void validate(SchemaCompiler compiler)
		{
			checkContentModel(stateTerms, stateTargets, false);
			AxisIterator children = iterateAxis(3);
			NodeInfo node;
			while ((node = children.next()) != null)
			{
				int nodeType = node.getFingerprint();
				if (nodeType == 579)
				{
					if (java.lang.String.instancehelper_equals("none", mode))
					{
						error("When mode='none', the <xs:openContent> element must not have an <xs:any> child element");
					}
					else
					{
						wildcard = ((XSDAny)node).getElementWildcard();
					}
				}
			}
			// Switching to "none" after the error keeps the rule that only a "none" mode lacks a
			// wildcard.
			if (wildcard == null && !java.lang.String.instancehelper_equals("none", mode))
			{
				error("Except when mode='none', the <xs:openContent> element must have an <xs:any> child element");
				mode = "none";
			}
		}

		static XSDOpenContent()
		{
			// From state 0, fingerprint 578 leads to state 1 and 579 to state 2; state 1 allows
			// only 579, and state 2 allows nothing. So each may appear at most once, with 578
			// first.
			state0terms = new int[2] { 578, 579 };
			state0targets = new int[2] { 1, 2 };
			state1terms = new int[1] { 579 };
			state1targets = new int[1] { 2 };
			state2terms = new int[0];
			state2targets = new int[0];
			stateTerms = new int[3][] { state0terms, state1terms, state2terms };
			stateTargets = new int[3][] { state0targets, state1targets, state2targets };
		}

		/// <summary>
		/// Every state is accepting, so an empty element passes the content-model check; the
		/// required xs:any is enforced in validate instead.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 0 || state == 1 || state == 2;
		}
	}
}
