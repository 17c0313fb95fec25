using System;

using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.value;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.sdoc {
	/// <summary>Handler for xs:complexContent elements in schema documents
	/// </summary>
	public class XSDComplexContent:SchemaElement {
		/// <summary>The value of the mixed attribute, or null if it was absent
		/// </summary>
		private java.lang.Boolean mixed;

		private static readonly int[][] stateTerms;
		private static readonly int[][] stateTargets;
		private static readonly int[] state0terms;
		private static readonly int[] state0targets;
		private static readonly int[] state1terms;
		private static readonly int[] state1targets;
		private static readonly int[] state2terms;
		private static readonly int[] state2targets;

		/// <summary>Default constructor
		/// 
		/// </summary>
		[LineNumberTable(new byte[] {159, 169, 232, 59, 231, 70})]
		public XSDComplexContent():base() {
			mixed = null;
		}
		
		/// <summary>Handle an xs:complexContent element in the schema
		/// </summary>
		/// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found
		/// 
		/// </exception>
		[LineNumberTable(new byte[] {
			159, 180, 103, 119, 168, 166, 127, 8, 167, 127, 
			3, 112, 127, 3, 144, 210
		}
		)]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  prepareAttributes() {
			AttributeCollection atts = getAttributeList();
			
			// The id is processed before mixed is validated, so an invalid mixed value does not
			// prevent the id from being recorded.
			string[] array = new string[] {"id", "mixed"};
			string[] allowed = array;
			allowAttributes(atts, allowed);
			processId();
			// Leading and trailing whitespace is trimmed first, so " true " is accepted. If the
			// attribute is absent this is assumed to give null, so mixed stays null.
			string str = net.sf.saxon.value.Whitespace.trim(atts.getValue("", "mixed"));
			
			if ((object) str != null) {
				// These are the four XML Schema lexical forms of a boolean: "true", "1", "false"
				// and "0". The comparison is case-sensitive, so "TRUE" is rejected and mixed stays
				// null.
				if (java.lang.String.instancehelper_equals(str, (object) "true") || java.lang.String.instancehelper_equals(str, (object) "1")) {
					mixed = java.lang.Boolean.TRUE;
				}
				else if (java.lang.String.instancehelper_equals(str, (object) "false") || java.lang.String.instancehelper_equals(str, (object) "0")) {
					mixed = java.lang.Boolean.FALSE;
				}
				else {
					invalidAttributeValue("mixed", str, "Must be true(1) or false(0)");
				}
			}
		}

        ///<summary>
        /// Validate this element
        ///</summary>
        ///
        /// <exception cref="net.sf.saxon.type.SchemaException">if any XSD error found</exception>

        [LineNumberTable(new byte[] {20, 112})]
		[ThrowsAttribute(new string[]{"net.sf.saxon.type.SchemaException"})]
		public override void  validate(SchemaCompiler compiler) {
			checkContentModel(XSDComplexContent.stateTerms, XSDComplexContent.stateTargets);
		}
		
		protected internal override bool isFinalState(int state) {
			// Only state 1 is final, so exactly one derivation child (either of the two terms) is
			// required. An element that is empty or contains only an annotation fails.
			return state == 1;
		}

        ///<summary>
        /// Get the mixed attribute
        ///</summary>
        ///
        /// <returns>the value of the mixed attribute, or null if it is absent</returns>

		public virtual java.lang.Boolean getMixedAttribute() {
			return mixed;
		}
		
		[LineNumberTable(new byte[] {159, 123, 101, 159, 4, 151, 107, 139, 155, 147, 159, 4})]
		static XSDComplexContent() {
			SchemaElement.ml();
			// An optional annotation (578) leads to state 2, after which one of the two derivation
			// terms must follow. Either term leads to state 1, where no further children are
			// allowed.
			state0terms = new int[] {614, 593, 578};
			state0targets = new int[] {1, 1, 2};
			state1terms = new int[0];
			state1targets = new int[0];
			state2terms = new int[] {614, 593};
			state2targets = new int[] {1, 1};
			stateTerms = new int[][] {state0terms, state1terms, state2terms};
			stateTargets = new int[][] {state0targets, state1targets, state2targets};
		}
	}
}
