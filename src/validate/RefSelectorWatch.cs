using com.weldelia.schema;
using java.lang;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
namespace com.weldelia.validate
{
    /*
    * This class, together with com.weldelia.validate.KeySelectorWatch, maintains information
    * about the key values on which referential integrity constraints depend
    */
    public class RefSelectorWatch : SelectorWatch
    {

        /*
        * Constructor
        * @param checker the controlling checker
        * @param constraint the identity constraint being checked
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 166, 104 })]
        public RefSelectorWatch(ConstraintChecker checker, com.weldelia.schema.KeyRef constraint)
            : base(checker, constraint)
        {
        }

        /*
        * Notify the value of a key originating at this element. The event is ignored unless the node
        * actually matches the selector of the key definition.
        *
        * @param keyValue the value of the key
        * @param locationId the location where the key is defined
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 177, 105 }), IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.type.ValidationException" })]
        public virtual void notifyActualKey(AtomicSequence[] keyValue, int locationId)
        {
            // Passing true marks the row as a target, which sets the bit that close later uses to
            // pick rows to report.
            checkRow(keyValue, true, locationId);
        }

        /*
        * Report every referenced value that was matched by no key value, or by more than one
        */
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { 159, 191, 98, 127, 9, 127, 0, 142, 108, 232, 69, 114, 223, 70, 114, 103, 110, 110, 106, 105, 194, 101, 101 }), IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.type.ValidationException" })]
        public override void close()
        {
            // Counts only errors raised in this call; it starts at zero on every close.
            int secondaryErrors = 0;
            java.util.Iterator keys = table.values().iterator();
            while (keys.hasNext())
            {
                java.util.List rows = (java.util.List)keys.next();
                java.util.Iterator iter = rows.iterator();
                while (iter.hasNext())
                {
                    ValueEntry entry = (ValueEntry)iter.next();
                    // Bit 0 of flags marks rows that arrived as targets; rows without it were
                    // never checked as references here and are skipped.
                    if ((entry.flags & 1) != 0)
                    {
                        // The count of matching keys sits in the bits above the low 16 of flags;
                        // only 1 passes, so 0 means a dangling reference and 2 or more an
                        // ambiguous one.
                        long once = (long)entry.flags >> 16;
                        if (once != 1L)
                        {
                            string number = (once == 0L ? "No" : "More than one");
                            ValidationException err = new ValidationException(number + " referenced value found for keyRef " +
                               Err.wrap(identityConstraint.getName()) + ": " + displayRow(entry.values));
                            err.setConstraintReference(1, "cvc-identity-constraint", "4.3");
                            // Each error carries the system id and line number stored with the row
                            // rather than the location of the close, so it points at the reference
                            // itself.
                            ExpressionLocation loc = new ExpressionLocation();
                            loc.setSystemId(entry.systemId);
                            loc.setLineNumber(entry.lineNumber);
                            reportValidationError(err, loc);
                            int previousErrors = secondaryErrors;
                            secondaryErrors++;
                            // The test uses the count before the increment, so one error past the
                            // hundredth is still reported before reporting stops; the rest of the
                            // table is then never examined.
                            if (previousErrors > 100)
                            {
                                return;
                            }
                        }
                    }
                }
            }
        }

    }
}
