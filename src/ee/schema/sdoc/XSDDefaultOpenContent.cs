/*
 * Handles an xs:defaultOpenContent schema element. prepareAttributes reads the appliesToEmpty, id
 * and mode attributes, and reports an error when the compiler's language version is 10. validate
 * then checks the children against a small state table and gives each xs:any child's wildcard,
 * with the stored mode and flag, to the owning schema as its default open content.
 * prepareAttributes has to run first; otherwise validate passes on the constructor's defaults.
 */
namespace com.weldelia.ee.schema.sdoc
{
    using System;

    public class XSDDefaultOpenContent : AnnotationParent
    {
        private bool appliesToEmpty;
        private string mode;
        private static int[] state0terms;
        private static int[] state0targets;
        private static int[] state1terms;
        private static int[] state1targets;
        private static int[] state2terms;
        private static int[] state2targets;
        private static int[][] stateTerms;
        private static int[][] stateTargets;

        /// <summary>
        /// Builds the transition table that checkContentModel walks, where entry i of stateTerms
        /// pairs with entry i of stateTargets. From state 0, term 579 leads to state 1 and term 578
        /// to state 2; state 2 accepts only 579; state 1 accepts nothing. For example, 578 then 579
        /// goes 0→2→1 and is accepted, while 578 alone ends in state 2 and is rejected.
        /// </summary>
        static XSDDefaultOpenContent()
        {
            state0terms = new int[] { 579, 578 };
            state0targets = new int[] { 1, 2 };
            state1terms = new int[0];
            state1targets = new int[0];
            state2terms = new int[] { 579 };
            state2targets = new int[] { 1 };
            stateTerms = new int[][] { state0terms, state1terms, state2terms };
            stateTargets = new int[][] { state0targets, state1targets, state2targets };
        }

        public XSDDefaultOpenContent()
        {
            // These defaults remain when the attributes are absent.
            this.appliesToEmpty = false;
            this.mode = "interleave";
        }

        public override void prepareAttributes()
        {
            if (this.getXSDSchema().getSchemaCompiler().getLanguageVersion() == 10)
            {
                base.error("The xs:defaultOpenContent element requires XSD 1.1 to be enabled");
            }
            net.sf.saxon.om.AttributeCollection attributeList = base.getAttributeList();
            string[] attNames = new string[] { "appliesToEmpty", "id", "mode" };
            base.allowAttributes(attributeList, attNames);
            base.processId();
            string att = attributeList.getValue("", "appliesToEmpty");
            if (att != null)
            {
                this.appliesToEmpty = base.parseBooleanAttribute("appliesToEmpty", att);
            }
            string modeValue = attributeList.getValue("", "mode");
            // Trimming lets a value like " suffix " pass the exact comparison below.
            att = net.sf.saxon.value.Whitespace.trim(modeValue);
            if (att != null)
            {
                if ((java.lang.String.instancehelper_equals(att, "interleave") || java.lang.String.instancehelper_equals(att, "suffix")))
                {
                    this.mode = att;
                }
                else
                {
                    base.invalidAttributeValue("mode", att, "Must be 'interleave' or 'suffix'");
                }
            }
        }

        public override void validate(SchemaCompiler compiler)
        {
            this.checkContentModel(stateTerms, stateTargets, false);
            net.sf.saxon.tree.iter.AxisIterator kids = base.iterateAxis(3);
            while (true)
            {
                net.sf.saxon.om.NodeInfo child;
                if ((child = kids.next()) == null)
                {
                    break;
                }
                int name = child.getFingerprint();
                switch (name)
                {
                    case net.sf.saxon.om.StandardNames.XS_ANY:
                        Wildcard w = ((XSDAny) child).getElementWildcard().getWildcard();
                        this.getXSDSchema().setDefaultOpenContent(w, this.mode, this.appliesToEmpty);
                        break;
                }
            }
        }

        /// <summary>
        /// Only state 1 may end the content, so an empty element (state 0) is not accepted.
        /// </summary>
        protected internal override bool isFinalState(int state)
        {
            return (state == 1);
        }
    }
}
