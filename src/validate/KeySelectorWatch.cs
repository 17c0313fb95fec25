using com.weldelia.schema;
using java.lang;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.trans;
namespace com.weldelia.validate
{
    /*
    * This class, together with com.weldelia.validate.RefSelectorWatch, maintains information
    * about the key values on which referential integrity constraints depend
    */
    public class KeySelectorWatch : SelectorWatch
    {
        /*
        * Constructor
        * @param checker the controlling checker
        * @param uniqueConstraint the unique or key constraint being checked
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 163, 234, 61, 204 })]
        public KeySelectorWatch(ConstraintChecker checker, com.weldelia.schema.IdentityConstraint uniqueConstraint)
            : base(checker, uniqueConstraint)
        {
            // Starts empty; rows seen before a keyref is added are never forwarded to it, so
            // keyrefs must be registered before rows arrive.
            keyrefs = new java.util.ArrayList(4);
        }

        /*
        * Add a keyref constraint that references to this key definition. This is used
        * for cross-checking referential integrity
        * @param watch the RefSelector belonging to a keyref that contains a reference to this key
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 174, 109 })]
        public virtual void addKeyRef(RefSelectorWatch watch)
        {
            // Duplicates are not filtered: a watch added twice is notified twice for every row,
            // which would raise its match count.
            keyrefs.add(watch);
        }

        /*
        * Check whether the key value for a node selected by the selector matches the selectors
        * in the key definition.
        *
        * @param currentRow The value of the node, after subjecting it to the selector and applying
        * the path expressions specified in the key definition
        * @param isTarget True if this is the target node (the key element itself).
        * @param locationId the location of the current row
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 131, 67, 201, 127, 1, 104, 98 }), IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.type.ValidationException" })]
        protected internal override void checkRow(AtomicSequence[] currentRow, bool isTarget, int locationId)
        {
            // The flag goes through an int and back to bool, so the value reaching the base is the
            // same isTarget.
            int target = (isTarget ? 1 : 0);
            // The base records the row first, so this key's own table is updated before any keyref
            // hears of the value.
            base.checkRow(currentRow, target != 0, locationId);
            // now notify this key to all the key references that bind to it
            java.util.Iterator refs = keyrefs.iterator();
            while (refs.hasNext())
            {
                RefSelectorWatch check = (RefSelectorWatch)refs.next();
                // Every registered keyref gets each row, including rows that are not targets; with
                // no keyrefs added the loop does nothing.
                check.notifyActualKey(currentRow, locationId);
            }
        }

        [IKVM.Attributes.SignatureAttribute("Ljava/util/List<Lcom/weldelia/validate/RefSelectorWatch;>;")]
        private java.util.List/*<RefSelectorWatch>*/ keyrefs;

    }
}
