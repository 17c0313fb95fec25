/*
 * Checks the element that holds simple content: only an id attribute is allowed, and the children
 * must follow a three-state table. That table accepts exactly one child with fingerprint 593 or
 * 616, optionally preceded by one child with fingerprint 578. Empty content fails, because state 0
 * is not final.
 */
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.ee.schema.sdoc
{
    public class XSDSimpleContent : SchemaElement
    {
        private static readonly int[] state0terms;
        private static readonly int[] state0targets;
        private static readonly int[] state1terms;
        private static readonly int[] state1targets;
        private static readonly int[] state2terms;
        private static readonly int[] state2targets;
        private static readonly int[][] stateTerms;
        private static readonly int[][] stateTargets;

        public XSDSimpleContent()
        {
        }

        public override void prepareAttributes()
        {
            AttributeCollection attributeList = getAttributeList();
            string[] atts = new string[1] { "id" };
            allowAttributes(attributeList, atts);
            processId();
        }

        public override void validate(SchemaCompiler compiler)
        {
            checkContentModel(stateTerms, stateTargets, false);
        }

        /// <summary>
        /// Only state 1 is accepting, and it has no outgoing terms, so any child after the 593 or
        /// 616 child is rejected.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return state == 1;
        }

        static XSDSimpleContent()
        {
            // For example, 578 then 616 goes from state 0 to 2 to 1 and is accepted, while 578
            // alone stops in state 2 and fails.
            state0terms = new int[3] { 593, 616, 578 };
            state0targets = new int[3] { 1, 1, 2 };
            state1terms = new int[0];
            state1targets = new int[0];
            state2terms = new int[2] { 593, 616 };
            state2targets = new int[2] { 1, 1 };
            stateTerms = new int[3][] { state0terms, state1terms, state2terms };
            stateTargets = new int[3][] { state0targets, state1targets, state2targets };
        }
    }
}
