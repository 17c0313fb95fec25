/*
 * Decides streamability for a UseAttributeSets instruction: if any target attribute set is not
 * declared streamable, the result is roaming and free-ranging, with an optional reason; otherwise
 * the base adjunct's analysis applies.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream;
using com.weldelia.ee.stream.feed;
using IKVM.Attributes;
using IKVM.Runtime;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.functions;
using net.sf.saxon.type;
using net.sf.saxon.om;

namespace com.weldelia.ee.stream.adjunct{
    ///
    /// An adjunct that provides analysis specific to the UseAttributeSets instruction
    ///
    
    public class UseAttributeSetsAdjunct : StreamingAdjunct
    {
        public UseAttributeSetsAdjunct() { }

        ///
        /// Analyze the streamability of an expression that implements this adjunct
        ///
        ///@return information describing the streamability analysis of this expression
        // @Override
        public override PostureAndSweep computeStreamability(
            com.weldelia.ee.trans.ContextItemStaticInfoEE contextInfo,
            java.util.List reasons)
        {
            // The cast requires this adjunct to be attached to a UseAttributeSets expression; any
            // other expression would throw an invalid-cast exception.
            UseAttributeSets expr = (UseAttributeSets)getExpression();
            AttributeSet[] attsets = expr.getTargetAttributeSets();
            int len = attsets.Length;
            for (int n = 0; n < len; n++) {
                AttributeSet aset = attsets[n];
                // The first set that is not streamable ends the loop, so only one reason is ever
                // recorded, even if several sets fail.
                if (!aset.isDeclaredStreamable()) {
                    // A null list means the caller wants only the verdict, not explanations.
                    if (reasons != null) {
                        reasons.add("Attribute set " + aset.getObjectName().getDisplayName()
                            + " is not declared streamable");
                    }
                    return PostureAndSweep.ROAMING_AND_FREE_RANGING;
                }
            }

            // Reached when every set is declared streamable, including when there are no target
            // sets.
            return base.computeStreamability(contextInfo, reasons);
        }

    }
}
