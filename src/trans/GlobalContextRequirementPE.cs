/*
 * Extends the global context requirement with a list of accumulators. When exported, the list is
 * written as a single useAcc attribute holding the accumulators' EQNames separated by spaces.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.xslt3.instruct;
using java.util;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.trace;
using net.sf.saxon.tree.util;

namespace com.weldelia.trans {
    public class GlobalContextRequirementPE : GlobalContextRequirement {
        
        /// <summary>
        /// Null until setAccumulators is called. The setter stores the caller's list itself.
        /// </summary>
        [Signature("Ljava/util/List<Lcom/weldelia/xslt3/instruct/Accumulator;>;")]
        private List accumulators;
        
        [LineNumberTable((ushort)11)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GlobalContextRequirementPE() {
        }
        
        [Signature("()Ljava/util/List<Lcom/weldelia/xslt3/instruct/Accumulator;>;")]
        public virtual List getAccumulators() {
            return this.accumulators;
        }
        
        [Signature("(Ljava/util/List<Lcom/weldelia/xslt3/instruct/Accumulator;>;)V")]
        public virtual void setAccumulators(List accumulators) {
            this.accumulators = accumulators;
        }
        
        [LineNumberTable(new byte[] {
            159, 167, 123, 107, 127, 1, 118, 107, 
            98, 152
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected internal override void exportAccumulatorUsages(ExpressionPresenter @out) {
            // No useAcc attribute is emitted when the list is null or empty.
            if (this.accumulators != null && !this.accumulators.isEmpty()) {
                FastStringBuffer fastStringBuffer = new FastStringBuffer(256);
                Iterator iterator = this.accumulators.iterator();
                while (iterator.hasNext()) {
                    Accumulator accumulator = (Accumulator)iterator.next();
                    // Each name is followed by a space, so the last one leaves a trailing space.
                    // Example: accumulators a and b in no namespace give "Q{}a Q{}b ", which Trim
                    // reduces to "Q{}a Q{}b".
                    fastStringBuffer.append(accumulator.getSymbolicName().getComponentName().getEQName());
                    fastStringBuffer.append(" ");
                }
                @out.emitAttribute("useAcc", fastStringBuffer.toString().Trim());
            }
        }
    }
}
