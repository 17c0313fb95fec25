/*
 * Checks XML Schema identity constraints (unique, key, keyref) during streamed validation by
 * watching the constraint's selector pattern and gathering one row of field values per selected
 * element. When a selected element starts, a fresh row is allocated and one FieldWatch per field
 * is registered with the checker; those watches fill columns through addFieldValue. When the
 * element ends, checkRow turns the row into a ValueEntry and looks it up in a hash table of
 * earlier rows, reporting duplicates, missing key fields or keyref multiplicity problems. Nested
 * selected elements push the outer row on a stack and pop it back afterwards. Every error goes
 * through reportValidationError, which throws once the validation context says the error limit is
 * reached.
 */
using System;
using System.Collections;
using com.weldelia.ee.schema;
using com.weldelia.ee.stream.om;
using com.weldelia.ee.stream.watch;
using IKVM.Runtime;
using net.sf.saxon.@event;
using net.sf.saxon.expr.parser;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.util;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using Object = java.lang.Object;


namespace com.weldelia.ee.validate
{
    /// <summary>
    /// This class is used at validation time to check that identityconstraints (unique, key, keyref) are satisfied
    /// within the instance document. It operates using push inputs.
    /// </summary>

    public abstract class SelectorWatch : com.weldelia.ee.stream.watch.PatternWatch
    {
        /// <summary>
        /// The constraint being checked; its selector pattern becomes this watch's selection and
        /// its field list fixes the number of columns.
        /// </summary>
        internal IdentityConstraint identityConstraint;
        /// <summary>
        /// Owning checker; it receives the FieldWatch objects created per selected element and
        /// supplies the validation context used for error codes and counts.
        /// </summary>
        internal ConstraintChecker constraintChecker;
        /// <summary>
        /// Number of fields in the constraint, fixed at construction; every row array has exactly
        /// this length, so all entries in one table have the same arity.
        /// </summary>
        internal int numberOfColumns;
        /// <summary>
        /// Row for the innermost selected element still open, or null when none is open.
        /// </summary>
        internal net.sf.saxon.om.AtomicSequence[] currentRow;
        /// <summary>
        /// Holds outer rows while a nested selected element is open; created on first nesting only,
        /// so it stays null for documents without nested selections.
        /// </summary>
        internal java.util.Stack activationStack = null;
        /// <summary>
        /// Maps each ValueEntry seen so far to a packed Integer: bit 0 set means the value occurred
        /// as a selected row, the bits from 16 upward count how often it occurred as a target.
        /// </summary>
        internal java.util.HashMap table = new java.util.HashMap(100);

        // Note: we store the number of references to a value in the top n bits. So this constant represents the
        // value 1 (present, not referenced) or 65536 (referenced once)

        private static java.lang.Integer REFERENCED_VALUE = java.lang.Integer.valueOf(65536);
        /// <summary>
        /// With REFERENCED_VALUE (1 &lt;&lt; 16) these are the two starting states for a new table
        /// entry: present once with no references, or referenced once but not yet present.
        /// </summary>
        private static java.lang.Integer PRESENT_VALUE = java.lang.Integer.valueOf(1);

        // Static set-up hook that subclasses call from their static constructors; this class has none.
        public static void ClassInit()
        {
        }

        /// <summary>
        /// Create a SelectorWatch
        /// @param checker the constraint checker that owns this watch
        /// @param uniqueConstraint the identity constraint to be checked
        /// </summary>
        public SelectorWatch(ConstraintChecker checker, IdentityConstraint uniqueConstraint)
        {
            // The selection must be set here, before any events arrive, because it decides which
            // elements trigger startSelectedParentNode.
            this.identityConstraint = uniqueConstraint;
            this.constraintChecker = checker;
            setSelection(uniqueConstraint.getSelector().getSelection());
            // Example: a key with fields @a and @b gives numberOfColumns 2, so each row is an
            // AtomicSequence[2].
            numberOfColumns = uniqueConstraint.getFields().size();
        }

        /// <summary>
        /// Get the constraint associated with this watch
        /// </summary>
        public virtual IdentityConstraint getIdentityConstraint()
        {
            // Gives access to the constraint this watch was built for.
            return identityConstraint;
        }

        /// <summary>
        /// Actions on start of selected parent node
        /// </summary>
        public override net.sf.saxon.@event.Receiver startSelectedParentNode(FleetingParentNode node, Location locationId)
        {

            // A non-null row means an enclosing selected element is still open; its partly filled
            // row must survive until that element ends.
            if (currentRow != null) {
                // we're processing a nested selection. Save the state.
                if (activationStack == null) {
                    activationStack = new java.util.Stack();
                }
                activationStack.push(currentRow);
            }
            // All columns start null, and checkRow reads a null column as a field that selected
            // nothing.
            currentRow = new AtomicSequence[numberOfColumns];
            int i = 0;
            ConstraintChecker checker = constraintChecker;
            java.util.Iterator iter = identityConstraint.getFields().iterator();
            while (iter.hasNext()) {
                IdentityField field = (IdentityField)iter.next();
                // Each FieldWatch gets this exact row array and its column index, matching the row
                // and column parameters of addFieldValue; i++ numbers the columns in the order the
                // constraint lists its fields.
                FieldWatch fw = new FieldWatch(this, field.getSelection(), currentRow, i++);
                // Anchoring at the selected element makes the field path evaluate relative to it
                // rather than to the document.
                fw.setAnchorNode(node);
                fw.setNamespaceResolver(getNamespaceResolver());
                checker.addWatch(fw, true);
            }

            // No Receiver is returned; field values reach this watch only through the FieldWatch
            // objects registered above.
            return null;
        }

        /// <summary>
        /// Actions on completion of selected parent node
        /// </summary>
        public override void endSelectedParentNode(Location locationId)
        {
            // Checked here with isTarget false, so every row collected by this watch is recorded
            // as a selected occurrence, setting bit 0 of its table entry.
            checkRow(currentRow, false, locationId);
            // Popping restores the enclosing element's row so its remaining field values land in
            // the right array; with no stack or an empty stack, nothing is open any more.
            if (activationStack != null && !activationStack.isEmpty()) {
                currentRow = (AtomicSequence[])activationStack.pop();
            } else {
                currentRow = null;
            }
        }

        /// <summary>
        /// Closing performs no final check; each row is checked only when its selected element
        /// ends.
        /// </summary>
        public override void close()
        {
        }

        /// <summary>
        /// Record the value of a field associated with this selection
        /// @param currentRow the currently-active set of selected fields
        /// @param column identifies which field is being addressed
        /// @param value the value of the field
        /// @param locationId location in the source document (for error messages)
        /// @param nillableElement true if the element being validated is declared with nillable=true
        /// </summary>
        public virtual void addFieldValue(AtomicSequence[] currentRow, int column, AtomicSequence value,
            bool nillableElement, Location locationId)
        {
            // The nillable flag describes the element that supplied the value, not the constraint.
            bool nill = nillableElement;
            ValidationFailure err;
            // A column that already holds a value means the field path matched a second node for
            // this selected element; the error is reported but the later value still overwrites
            // the column below, unless reporting throws.
            if (currentRow[column] != null) {
                err = new ValidationFailure("Identity constraint " + net.sf.saxon.trans.Err.wrap(identityConstraint.getName()) +
                                                    ": the " + identifyField(column) + " selects more than one node");
                err.setErrorCode(constraintChecker.getValidationContext().getErrorCode());
                err.setConstraintReference(1, "cvc-identity-constraint", "3");
                reportValidationError(err, locationId);
            }
            // Only xs:key forbids nillable field elements; unique and keyref accept a value from a
            // nillable element without complaint here.
            if (nill && identityConstraint is Key) {
                err = new ValidationFailure("The element declaration of a field in an xs:key constraint must not be nillable");
                err.setErrorCode(constraintChecker.getValidationContext().getErrorCode());
                err.setConstraintReference(1, "cvc-identity-constraint", "4.2.3");
                reportValidationError(err, locationId);

            }

            // Stored into the array the caller passed, which is the row that FieldWatch was given
            // when the selected element started.
            currentRow[column] = value;
        }

        /// <summary>
        /// Check a value or a set of values against the list of values encountered so far, and
        /// report any duplicates or dangling references.
        /// @param currentRow the currently-active set of selected fields
        /// @param isTarget true if this is a key or unique element; false for keyref
        /// @param locationId location in the source document (for error messages)
        /// </summary>
        /// <exception cref="net.sf.saxon.trans.XPathException">Can be thrown to indicate that the validation failure is fatal, preventing further processing</exception>
        protected internal virtual void checkRow(AtomicSequence[] currentRow, bool isTarget, Location locationId)
        {
            // A null column means the field selected nothing; whether that ends the check depends
            // on the constraint kind and on isTarget.
            for (int i = 0; i < numberOfColumns; i++) {
                // With isTarget true, a row with any missing field is silently dropped, whatever
                // the constraint kind.
                if (currentRow[i] == null) {
                    if (isTarget) {
                        return;
                    }
                    // if any column is null, we don't check it unless this is the target of a keyref
                    if (identityConstraint is Unique) {
                        // in a unique constraint, missing means nothing is reported
                        return;
                    } else if (identityConstraint is Key) {
                        // A key requires every field; the loop continues after reporting, so
                        // unless reporting throws, the row with its null column still goes into
                        // the table below.
                        ValidationFailure err = new ValidationFailure("The " + identifyField(i) +
                                " in constraint " + net.sf.saxon.trans.Err.wrap(identityConstraint.getName()) +
                                " has no value");
                        err.setErrorCode(constraintChecker.getValidationContext().getErrorCode());
                        err.setConstraintReference(1, "cvc-identity-constraint", "4.2.1");
                        reportValidationError(err, locationId);
                    } else {
                        // KeyRef
                        return;
                    }
                }
            }

            // Add the row to the table of hashed values. Note: the table stores the number of times a value is
            // referenced (as its top 16 bits: see REFERENCED_VALUE)

            ValueEntry entry = ValueEntry.makeValueEntry(currentRow);
            // The lookup relies on value equality of ValueEntry: equal field values compared by
            // schema comparable, column by column, find the same table entry.
            java.lang.Integer val = (java.lang.Integer)table.get(entry);
            if (val != null) {
                // Packed count: low bit = present as a selected row, value >> 16 = number of
                // target references; for example 65537 means present once and referenced once.
                int i = val.intValue();
                if (isTarget) {
                    // Target element coming off the stack
                    int countRef = (i >> 16);
                    // Example: stored 65537 (referenced once, present) gives countRef 2, so i
                    // becomes (2 << 16) | 1 = 131073 and the check below reports an error.
                    countRef++;
                    // Rebuilds the packed Integer with the new count in the top bits while keeping
                    // the low 16 bits, including the present flag, unchanged.
                    i = (countRef<<16) | (i&0xffff);
                    // An error needs both more than one reference and the present bit; a value
                    // referenced repeatedly but never present gets no error at this point.
                    if (countRef > 1 && (i & 1) != 0) {
                        ValidationFailure err = new ValidationFailure(
                                "More than one referenced value found for " + "keyRef " + net.sf.saxon.trans.Err.wrap(identityConstraint.getName()) + "\n"
                                        + "    " + entry);

                        err.setErrorCode(constraintChecker.getValidationContext().getErrorCode());
                        err.setConstraintReference(1, "cvc-identity-constraint", "3");
                        reportValidationError(err, locationId);
                    }
                    // The updated count is written back so later occurrences see it.
                    table.put(entry, java.lang.Integer.valueOf(i));
                } else {
                    // Selected element
                    if (identityConstraint is KeyRef) {
                        // ensure the record records that the value exists
                        i = i | 1;

                        // keyref: check that there is at MOST one reference to a missing key
                        if (i >> 16 > 1) {
                            ValidationFailure err;
                            err = new ValidationFailure(
                                    "More than one referenced value found for " + "keyRef " +
                                            net.sf.saxon.trans.Err.wrap(identityConstraint.getName()) + "\n"
                                            + "    " + entry);
                            err.setErrorCode(constraintChecker.getValidationContext().getErrorCode());
                            err.setConstraintReference(1, "cvc-identity-constraint", "3");
                            reportValidationError(err, locationId);
                        }
                        // The entry now records that the value is present.
                        table.put(entry, java.lang.Integer.valueOf(i));

                    } else {
                        // error for non-unique key or unique
                        ValidationFailure err = new ValidationFailure("Non-unique value found for constraint " +
                                identityConstraint.getName() + ": " + entry);
                        // Picks the constraint reference: 4.1 for unique, 4.2.2 for key; keyref
                        // never reaches this branch because of the test above.
                        int sub = identityConstraint is Unique ? 1 : 2;
                        string validationErrorCode = constraintChecker.getValidationContext().getErrorCode();
                        err.setErrorCode(validationErrorCode);
                        err.setConstraintReference(1, "cvc-identity-constraint", sub != 2 ? "4.1" : "4.2.2");
                        reportValidationError(err, locationId);
                    }

                }
            } else {
                // First occurrence: a target starts at one reference with the present bit clear, a
                // selected row starts present with zero references.
                table.put(entry, isTarget ? REFERENCED_VALUE : PRESENT_VALUE);
            }
        }

        /// <summary>
        /// Identify a field within the identity constraint
        /// @param column identifies the grid reference of the field
        /// @return a human-readable name, for example "first field"
        /// </summary>

        private string identifyField(int column)
        {
            // With a single field, no ordinal is needed in the message.
            if (numberOfColumns == 1) {
                return "field";
            }
            if (column == 0) {
                return "first field";
            }
            if (column == 1) {
                return "second field";
            }
            if (column == 2) {
                return "third field";
            }
            // Columns 3 to 19 read as "4th field" up to "20th field".
            if (column < 20) {
                return (column + 1) + "th field";
            }
            // From column 20 on the form switches, so column 20 reads "field 21".
            return "field " + (column + 1);
        }

        /// <summary>
        /// Generate a validation error
        /// </summary>
        protected internal virtual void reportValidationError(ValidationFailure err, Location locator)
        {
            // The pipeline configuration supplies the error listener used when the context has no
            // invalidity handler.
            PipelineConfiguration pipe = getPipelineConfiguration();
            ValidationContext vc = constraintChecker.getValidationContext();
            object handler = vc.getInvalidityHandler();
            if (handler == null) {
                // Without a handler on the context, errors go to the pipeline's error listener
                // through a wrapper.
                handler = new InvalidityHandlerWrappingErrorListener(pipe.getErrorListener());
            }
            // Marked as reported before it is passed on, so a later makeException call carries
            // that flag.
            err.setHasBeenReported(true);
            err.setSourceLocator(locator);
            ((InvalidityHandler) handler).reportInvalidity(err);
            // Runs before the count is incremented, so only the first error of the validation sets
            // the context's error code.
            if (vc.getErrorCount() == 0) {
                vc.setErrorCode(err.getErrorCode());
            }
            // A true result from incrementErrorCount makes the failure fatal: it becomes an
            // XPathException that stops processing.
            if (vc.incrementErrorCount(err)) {
                throw err.makeException();
            }
        }

        /// <summary>
        /// Represents one entry in the table to be used for identity constraint processing
        /// </summary>

        internal abstract class ValueEntry : Object
        {
            /// <summary>
            /// Picks a fixed-arity class for one to four columns; an empty array or more than four
            /// columns gives MultiValueEntry.
            /// </summary>
            public static ValueEntry makeValueEntry(AtomicSequence[] values)
            {
                switch (values.Length) {
                case 1:
                    return new ValueEntry1(values[0]);
                case 2:
                    return new ValueEntry2(values[0], values[1]);
                case 3:
                    return new ValueEntry3(values[0], values[1], values[2]);
                case 4:
                    return new ValueEntry4(values[0], values[1], values[2], values[3]);
                default:
                    return new MultiValueEntry(values);
                }
            }

            /// <summary>
            /// Two nulls compare equal, so rows with the same missing fields match each other;
            /// otherwise values match when their schema comparables are equal.
            /// </summary>
            protected internal virtual bool compareValues(AtomicSequence a, AtomicSequence b)
            {
                if (a == null) {
                    return b == null;
                }
                return b != null && Object.instancehelper_equals(a.getSchemaComparable(), b.getSchemaComparable());
            }

            /// <summary>
            /// A missing value shows as "()" in error messages.
            /// </summary>
            protected internal virtual String displayValue(AtomicSequence av)
            {
                if (av == null) {
                    return "()";
                } 
                return Object.instancehelper_toString(av);
            }

            /// <summary>
            /// Hashes the same schema comparable that compareValues uses, keeping hashCode
            /// consistent with equals; null hashes to 0, matching the null-equals-null rule.
            /// </summary>
            protected internal virtual int hash(AtomicSequence av)
            {
                return av != null ? Object.instancehelper_hashCode(av.getSchemaComparable()) : 0;
            }
        }


        internal class ValueEntry1 : ValueEntry
        {
            internal AtomicSequence value;

            public ValueEntry1(AtomicSequence av)
            {
                // Plain string values are replaced by a CompactStringValue built from their string
                // value; other atomic values are kept as given.
                if (av is StringValue) {
                    value = new CompactStringValue(av.getStringValue());
                } else {
                    value = av;
                }
            }

            public override bool equals(object obj)
            {
                // An entry equals only another ValueEntry1 with an equal value.
                return (obj is ValueEntry1 && compareValues(value, ((ValueEntry1) obj).value));
            }

            public override int hashCode()
            {
                // Mixes a fixed constant into the value's hash.
                return unchecked((int)0xa012b876) ^ hash(value);
            }

            public override string toString()
            {
                return displayValue(value);
            }
        }


        internal class ValueEntry2 : ValueEntry
        {
            internal AtomicSequence value0;
            internal AtomicSequence value1;

            public ValueEntry2(AtomicSequence av0, AtomicSequence av1)
            {
                // Each column is converted on its own, the same way as in ValueEntry1.
                if (av0 is StringValue) {
                    value0 = new CompactStringValue(av0.getStringValue());
                } else {
                    value0 = av0;
                }
                if (av1 is StringValue) {
                    value1 = new CompactStringValue(av1.getStringValue());
                } else {
                    value1 = av1;
                }
            }

            public override bool equals(object obj)
            {
                // Compares column by column, so (x, y) and (y, x) are different entries.
                return (obj is ValueEntry2 && compareValues(value0, ((ValueEntry2) obj).value0) &&
                        compareValues(value1, ((ValueEntry2) obj).value1));
            }

            public override int hashCode()
            {
                // Multiplication binds tighter than ^, so this is h0 ^ (h1 * 31); weighting the
                // second column usually keeps swapped pairs apart in the hash.
                return unchecked((int)0xa012b876) ^ hash(value0) ^ hash(value1) * 31;
            }

            public override string toString()
            {
                String s = "(" + displayValue(value0) + ", " +
                           displayValue(value1) + ")";
                return s;
            }
        }

        internal class ValueEntry3 : ValueEntry
        {
            internal AtomicSequence value0;
            internal AtomicSequence value1;
            internal AtomicSequence value2;

            public ValueEntry3(AtomicSequence av0, AtomicSequence av1, AtomicSequence av2)
            {
                if (av0 is StringValue) {
                    value0 = new CompactStringValue(av0.getStringValue());
                } else {
                    value0 = av0;
                }
                if (av1 is StringValue) {
                    value1 = new CompactStringValue(av1.getStringValue());
                } else {
                    value1 = av1;
                }
                if (av2 is StringValue) {
                    value2 = new CompactStringValue(av2.getStringValue());
                } else {
                    value2 = av2;
                }
            }

            public override bool equals(object obj)
            {
                return (obj is ValueEntry3 && compareValues(value0, ((ValueEntry3) obj).value0) &&
                        compareValues(value1, ((ValueEntry3) obj).value1) &&
                        compareValues(value2, ((ValueEntry3) obj).value2));
            }

            public override int hashCode()
            {
                // The third column is weighted by 63 in the same pattern as the second by 31.
                return unchecked((int)0xa012b876) ^ hash(value0) ^ hash(value1) * 31 ^ hash(value2) * 63;
            }

            public override string toString()
            {
                // Gives a tuple such as "(a, b, ())" for messages, with "()" for a missing column.
                String s = "(" + displayValue(value0) + ", " +
                       displayValue(value1) + ", " +
                       displayValue(value2) + ")";
                return s;
            }
        }


        internal class ValueEntry4 : ValueEntry
        {
            internal AtomicSequence value0;
            internal AtomicSequence value1;
            internal AtomicSequence value2;
            internal AtomicSequence value3;

            public ValueEntry4(AtomicSequence av0, AtomicSequence av1, AtomicSequence av2, AtomicSequence av3)
            {
                if (av0 is StringValue) {
                    value0 = new CompactStringValue(av0.getStringValue());
                } else {
                    value0 = av0;
                }
                if (av1 is StringValue) {
                    value1 = new CompactStringValue(av1.getStringValue());
                } else {
                    value1 = av1;
                }
                if (av2 is StringValue) {
                    value2 = new CompactStringValue(av2.getStringValue());
                } else {
                    value2 = av2;
                }
                if (av3 is StringValue) {
                    value3 = new CompactStringValue(av3.getStringValue());
                } else {
                    value3 = av3;
                }
            }

            public override bool equals(object obj)
            {
                return (obj is ValueEntry4 && compareValues(value0, ((ValueEntry4) obj).value0) &&
                        compareValues(value1, ((ValueEntry4) obj).value1) &&
                        compareValues(value2, ((ValueEntry4) obj).value2) &&
                        compareValues(value3, ((ValueEntry4) obj).value3));
            }

            public override int hashCode()
            {
                // Same weighting pattern extended, with 127 for the fourth column.
                return unchecked((int)0xa012b876) ^ hash(value0) ^ hash(value1) * 31 ^ hash(value2) * 63 ^ hash(value3) * 127;
            }

            public override string toString()
            {
                String s = "(" + displayValue(value0) + ", " +
                               displayValue(value1) + ", " +
                               displayValue(value2) + ", " +
                               displayValue(value3) + ")";
                return s;
            }
        }

        internal class MultiValueEntry : ValueEntry
        {
            internal AtomicSequence[] values;

            public MultiValueEntry(AtomicSequence[] values)
            {
                // Keeps the caller's array instead of copying it, so the string conversion below
                // also replaces elements in that array.
                this.values = values;
                for (int i = 0; i < values.Length; i++) {
                    if (values[i] is StringValue) {
                        values[i] = new CompactStringValue(values[i].getStringValue());
                    }
                }
            }

            public override bool equals(object obj)
            {
                // Arrays of different length never match; otherwise every position must compare
                // equal.
                if (obj is MultiValueEntry && ((MultiValueEntry) obj).values.Length == values.Length) {
                    for (int i = 0; i < values.Length; i++) {
                        if (!compareValues(values[i], ((MultiValueEntry) obj).values[i])) {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }

            public override int hashCode()
            {
                // The columns are XORed without weights, so rows holding the same values in
                // another order hash alike; equals still tells them apart by position.
                int h = unchecked((int)0xa012b876);
                foreach (AtomicSequence value in values) {
                    h ^= hash(value);
                }
                return h;
            }

            public override string toString()
            {
                // Builds the same "(v1, v2, ...)" form as the fixed-arity entries for any number
                // of columns.
                FastStringBuffer fsb = new FastStringBuffer(100);
                fsb.append('(');
                for (int i = 0; i < values.Length; i++) {
                    if (i != 0) {
                        fsb.append(", ");
                    }
                    fsb.append(displayValue(values[i]));
                }
                fsb.append(')');
                return fsb.toString();
            }
        }
    }
}
