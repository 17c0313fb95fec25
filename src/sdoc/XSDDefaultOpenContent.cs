/*
 * Reads the attributes and one child of a default open content element, and registers the
 * resulting wildcard, mode and appliesToEmpty flag on the owning schema. prepareAttributes parses
 * and checks the two options into fields. validate then checks the child sequence against the
 * static state tables and hands the wildcard from the XSDAny child to the schema. Because validate
 * reads the fields that prepareAttributes sets, calling validate first would register the
 * constructor defaults.
 */
using com.weldelia.config;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.sdoc
{
	public class XSDDefaultOpenContent : com.weldelia.sdoc.AnnotationParent
	{
		private bool appliesToEmpty;

		private string mode;

		/// <summary>
		/// The stateTerms and stateTargets tables are parallel: stateTerms[s][i] is a child
		/// fingerprint accepted in state s, and stateTargets[s][i] is the state it leads to.
		/// </summary>
		private static readonly int[][] stateTerms;

		private static readonly int[][] stateTargets;

		private com.weldelia.schema.Wildcard wildcard;

		private static readonly int[] state0terms;

		private static readonly int[] state0targets;

		private static readonly int[] state1terms;

		private static readonly int[] state1targets;

		private static readonly int[] state2terms;

		private static readonly int[] state2targets;

		public XSDDefaultOpenContent()
		{
			// These defaults stay in force when an attribute is absent or invalid, because
			// prepareAttributes overwrites them only on an accepted value.
			this.appliesToEmpty = false;
			this.mode = "interleave";
		}

		public override void prepareAttributes()
		{
			net.sf.saxon.om.AttributeCollection attributeList = this.getAttributeList();
			string[] nameArray = new string[]
			{
				"appliesToEmpty",
				"id",
				"mode"
			};
			this.allowAttributes(attributeList, nameArray);
			this.processId();
			string attributeValue;
			// The value is trimmed before comparison, so " 1 " is accepted as true. An
			// unrecognised value is reported and leaves the default false in place.
			if ((attributeValue = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(attributeList.getValue("", "appliesToEmpty")))) != null)
			{
				if (attributeValue == "false" || attributeValue == "0")
				{
					this.appliesToEmpty = false;
				}
				else if (attributeValue == "true" || attributeValue == "1")
				{
					this.appliesToEmpty = true;
				}
				else
				{
					this.invalidAttributeValue("appliesToEmpty", attributeValue, "Must be true(1) or false(0)");
				}
			}
			if ((attributeValue = net.sf.saxon.value.Whitespace.trim(java.lang.CharSequence.Cast(attributeList.getValue("", "mode")))) != null)
			{
				if (attributeValue == "interleave" || attributeValue == "suffix")
				{
					this.mode = attributeValue;
				}
				else
				{
					this.invalidAttributeValue("mode", attributeValue, "Must be 'interleave' or 'suffix'");
				}
			}
		}

		public override void validate(com.weldelia.schema.SchemaCompiler compiler)
		{
			// The child sequence is checked before the children are used, so a misplaced child is
			// reported even when a wildcard is still registered below.
			checkContentModel(com.weldelia.sdoc.XSDDefaultOpenContent.stateTerms, com.weldelia.sdoc.XSDDefaultOpenContent.stateTargets);
			net.sf.saxon.om.AxisIterator iterator = this.iterateAxis(3);
			while (true)
			{
				net.sf.saxon.om.NodeInfo child;
				if ((child = (net.sf.saxon.om.NodeInfo)iterator.next()) == null)
				{
					break;
				}
				switch (child.getFingerprint())
				{
				case 579:
					// Only a child with fingerprint 579 is cast to XSDAny. Its element wildcard,
					// the mode and the flag are registered on the schema.
					this.wildcard = ((com.weldelia.sdoc.XSDAny)child).getElementWildcard().getWildcard();
					this.getXSDSchema().setDefaultOpenContent(this.wildcard, this.mode, this.appliesToEmpty);
					break;
				}
			}
		}

		/// <summary>
		/// Only state 1 may end the content, so a missing 579 child leaves the content incomplete.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 1;
		}

		static XSDDefaultOpenContent()
		{
			// Read as a transition table: state 0 takes 579 to state 1 or 578 to state 2, state 2
			// takes only 579 to state 1, and state 1 accepts nothing further. The accepted
			// sequences are therefore 579 alone, or 578 followed by 579.
			XSDDefaultOpenContent.state0terms = new int[] { 579, 578 };
			XSDDefaultOpenContent.state0targets = new int[] { 1, 2 };
			XSDDefaultOpenContent.state1terms = new int[0];
			XSDDefaultOpenContent.state1targets = new int[0];
			XSDDefaultOpenContent.state2terms = new int[] { 579 };
			XSDDefaultOpenContent.state2targets = new int[] { 1 };
			XSDDefaultOpenContent.stateTerms = new int[][]
			{
				XSDDefaultOpenContent.state0terms,
				XSDDefaultOpenContent.state1terms,
				XSDDefaultOpenContent.state2terms
			};
			XSDDefaultOpenContent.stateTargets = new int[][]
			{
				XSDDefaultOpenContent.state0targets,
				XSDDefaultOpenContent.state1targets,
				XSDDefaultOpenContent.state2targets
			};
		}
	}
}
