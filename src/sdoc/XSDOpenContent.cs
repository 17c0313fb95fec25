/*
 * Reads the mode attribute of an open-content element and the element wildcard of its XSDAny
 * child, and checks its children against a small state table. prepareAttributes settles mode: it
 * keeps the constructor's default interleave unless the attribute holds one of the three allowed
 * keywords. validate reads mode, so it relies on prepareAttributes having run. It takes the
 * wildcard, and when a mode other than none ends up with no wildcard it reports an error and falls
 * back to none. getMode and getElementWildcard return the result.
 */
using System;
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
	public partial class XSDOpenContent : AnnotationParent
	{
		/// <summary>
		/// State i accepts the fingerprints in stateTerms[i] and moves to the state at the same
		/// index in stateTargets[i]. From state 0, 578 leads to 1 and 579 to 2; state 1 takes only
		/// 579; state 2 takes nothing. So the tables allow 578 then 579, but not 579 then 578.
		/// </summary>
		static XSDOpenContent() {
			state0terms = new int[]{
				578,
				579
			};
			state0targets = new int[]{
				1,
				2
			};
			state1terms = new int[]{
				579
			};
			state1targets = new int[]{
				2
			};
			state2terms = new int[0];
			state2targets = new int[0];
			stateTerms = new int[][]{
				state0terms,
				state1terms,
				state2terms
			};
			stateTargets = new int[][]{
				state0targets,
				state1targets,
				state2targets
			};
		}
		
		public XSDOpenContent()
		
		{
			mode = "interleave";
		}
		
		public virtual ElementWildcard getElementWildcard() {
			return wildcard;
		}
		
		public virtual string getMode() {
			return mode;
		}
		
		public override void prepareAttributes() {
			net.sf.saxon.om.AttributeCollection atts = getAttributeList();
			allowAttributes(atts, new string[]{
				"id",
				"mode"
			});
			processId();
			string stringMode = atts.getValue("", "mode");
			string trimmedMode = Whitespace.trim(stringMode);
			if (trimmedMode != null) {
				if (java.lang.String.instancehelper_equals(trimmedMode, "interleave") || java.lang.String.instancehelper_equals(trimmedMode, "suffix") || java.lang.String.instancehelper_equals(trimmedMode, "none")) {
					mode = trimmedMode;
				}
				else {
					invalidAttributeValue("mode", trimmedMode, "Must be 'interleave' or 'suffix' or 'none");
				}
			}
		}
		
		public override void validate(SchemaCompiler compiler) {
			checkContentModel(stateTerms, stateTargets);
			net.sf.saxon.om.AxisIterator kids = iterateAxis(3);
			while (true) {
				NodeInfo curr = (NodeInfo)kids.next();
				if (curr == null) {
					break;
				}
				int fp = curr.getFingerprint();
				if (fp == 579) {
					if (java.lang.String.instancehelper_equals("none", mode)) {
						compiler.warning("When mode=\'none\', an xs:any child of xs:openContent is ignored", this);
					}
					else {
						wildcard = ((XSDAny)curr).getElementWildcard();
					}
				}
			}
			// Forcing none after the error means a null wildcard no longer comes with a mode that
			// needs one.
			if (wildcard == null && !java.lang.String.instancehelper_equals("none", mode)) {
				compiler.error("Except when @mode=\'none\', <xs:openContent> must have an <xs:any> child element", this);
				mode = "none";
			}
		}
		
		protected internal override bool isFinalState(int state) {
			// All three states are final, so the children may stop after any step, including
			// having none.
			return (state != 0 && state != 1 && state != 2 ? 0 : 1) != 0;
		}
		
		static int[] state0terms;
		
		static int[] state0targets;
		
		static int[] state1terms;
		
		static int[] state1targets;
		
		static int[] state2terms;
		
		static int[] state2targets;
		
		static int[][] stateTerms;
		
		static int[][] stateTargets;
		
		string mode;
		
		ElementWildcard wildcard;
	}
}
