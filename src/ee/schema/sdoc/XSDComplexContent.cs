/*
 * Records the optional mixed flag of an xs:complexContent element and checks that its children are
 * at most one annotation followed by exactly one restriction or extension.
 */
using System;
using IKVM.Runtime;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;


namespace com.weldelia.ee.schema.sdoc
{


    /// <summary>
    /// This class represents a xs:complexContent element within a schema
    /// </summary>

    public class XSDComplexContent : SchemaElement
    {

        /// <summary>
        /// A nullable Boolean, so that an absent attribute (null) can be told apart from an
        /// explicit false.
        /// </summary>
        private java.lang.Boolean mixed = null;

        private static readonly int[] state0terms;
        private static readonly int[] state0targets;
        private static readonly int[] state1terms;
        private static readonly int[] state1targets;
        private static readonly int[] state2terms;
        private static readonly int[] state2targets;
        private static readonly int[][] stateTerms;
        private static readonly int[][] stateTargets;

        
        public override void prepareAttributes()
        {
            AttributeCollection atts = getAttributeList();
            String[] permitted = { "id", "mixed" };
            allowAttributes(atts, permitted);
            processId();
            String mixed = atts.getValue("", "mixed");
            if (mixed != null)
            {
                // The parsed value is boxed to fit the nullable field.
                this.mixed = java.lang.Boolean.valueOf(parseBooleanAttribute("mixed", mixed));
            }
        }

       

        public override void validate(SchemaCompiler compiler)
        {
            checkContentModel(stateTerms, stateTargets, false);
        }

        
        protected internal override bool isFinalState(int state)
        {
            // Only state 1, reached after restriction or extension, is final. Annotation then
            // extension runs 0, 2, 1 and passes; an empty element stops in state 0 and a lone
            // annotation in state 2, and neither passes.
            return (state == 1);
        }

        
        /// <return>true if mixed content is allowed; false if not; NULL if not specified</return>
        public virtual java.lang.Boolean getMixedAttribute() {
            return this.mixed;
        }


   


        public XSDComplexContent()
        {
        }

        static XSDComplexContent()
        {
            // Restriction and extension both lead to state 1, which has no exits, so nothing may
            // follow them; annotation leads to state 2, which allows only those two.
            state0terms = new int[] { StandardNames.XSD_RESTRICTION, StandardNames.XSD_EXTENSION, StandardNames.XSD_ANNOTATION };
            state0targets = new int[] { 1, 1, 2 };
            state1terms = new int[0];
            state1targets = new int[0];
            state2terms = new int[] { StandardNames.XSD_RESTRICTION, StandardNames.XSD_EXTENSION };
            state2targets = new int[] { 1, 1 };
            stateTerms = new int[][] { state0terms, state1terms, state2terms };
            stateTargets = new int[][] { state0targets, state1targets, state2targets };
        }
    }

}
