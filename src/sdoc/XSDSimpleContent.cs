/*
 * Checks a simpleContent element. Only an id attribute is allowed, and the state tables permit an
 * optional 578 child followed by exactly one child with fingerprint 593 or 614.
 */
namespace com.weldelia.sdoc
{
	using global::com.weldelia.schema;
	using global::net.sf.saxon.om;

	public class XSDSimpleContent : SchemaElement
	{
		public XSDSimpleContent()
		{
		}

		public override void prepareAttributes()
		{
			AttributeCollection attributeList = getAttributeList();
			string[] allowed = new string[1];
			allowed[0] = "id";
			allowAttributes(attributeList, allowed);
			processId();
		}

		public override void validate(SchemaCompiler compiler)
		{
			checkContentModel(XSDSimpleContent.stateTerms, XSDSimpleContent.stateTargets);
		}

		/// <summary>
		/// Only state 1 ends the model, so no children, or a lone 578 child, leave it in state 0 or
		/// state 2, neither of which is final.
		/// </summary>
		protected internal override bool isFinalState(int state)
		{
			return state == 1;
		}

		/// <summary>
		/// Builds parallel tables: stateTerms[n][i] is a fingerprint allowed in state n and
		/// stateTargets[n][i] is the next state. Example: 578 then 614 goes from state 0 to 2 to 1;
		/// any further child meets state 1's empty lists, which allow nothing.
		/// </summary>
		static XSDSimpleContent()
		{
			int[] state0terms = new int[3]
			{
				593,
				614,
				578
			};
			XSDSimpleContent.state0terms = state0terms;
			int[] state0targets = new int[3]
			{
				1,
				1,
				2
			};
			XSDSimpleContent.state0targets = state0targets;
			int[] state1terms = new int[0];
			XSDSimpleContent.state1terms = state1terms;
			int[] state1targets = new int[0];
			XSDSimpleContent.state1targets = state1targets;
			int[] state2terms = new int[2]
			{
				593,
				614
			};
			XSDSimpleContent.state2terms = state2terms;
			int[] state2targets = new int[2]
			{
				1,
				1
			};
			XSDSimpleContent.state2targets = state2targets;
			int[][] stateTerms = new int[][]
			{
				XSDSimpleContent.state0terms,
				XSDSimpleContent.state1terms,
				XSDSimpleContent.state2terms
			};
			XSDSimpleContent.stateTerms = stateTerms;
			int[][] stateTargets = new int[][]
			{
				XSDSimpleContent.state0targets,
				XSDSimpleContent.state1targets,
				XSDSimpleContent.state2targets
			};
			XSDSimpleContent.stateTargets = stateTargets;
		}

		private static int[][] stateTerms;

		private static int[][] stateTargets;

		private static int[] state0terms;

		private static int[] state0targets;

		private static int[] state1terms;

		private static int[] state1targets;

		private static int[] state2terms;

		private static int[] state2targets;
	}
}
