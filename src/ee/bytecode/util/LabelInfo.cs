/*
 * Wraps a NamedLabel with flags: label() returns the wrapped label and records that it was handed
 * out, which isUsed() reports; both flags start false.
 */
using System.Runtime.CompilerServices;

namespace com.weldelia.ee.bytecode.util {
    
    public class LabelInfo : global::java.lang.Object {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public LabelInfo() : base() {
            this.used = false;
            this.isMarked = false;
        }
        
        public virtual global::com.weldelia.ee.bytecode.util.NamedLabel label() {
            // Generator's jump and try-catch helpers all fetch labels here, so each of them sets
            // used.
            this.used = true;
            return this.theLabel;
        }
        
        public virtual bool isUsed() {
            return this.used;
        }
        
        internal string name;
        
        internal global::com.weldelia.ee.bytecode.util.NamedLabel theLabel;
        
        internal bool used;
        
        internal bool isMarked;
    }
}
