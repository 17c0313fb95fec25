/*
 * Evaluates a general comparison (=, !=, <, <=, >, >=) in streaming mode. One operand arrives item
 * by item through processItem, and the other is read in full through pullOperand when the first
 * item arrives. The pulled values are stored as comparison keys in sets grouped by type
 * fingerprint, and untyped values are also converted into each typed group, so an incoming item is
 * tested only against the group matching its type. The first match emits true, closes the result
 * and terminates the stream; if no item matches, close emits false. open resets the cached table,
 * so a reopened feed starts fresh.
 */
using java.lang;
using java.util;
using com.weldelia.ee.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.expr.sort;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
using net.sf.saxon.z;

namespace com.weldelia.ee.stream.feed {
    public class GeneralComparisonFeed : ItemFeed {
        /// <summary>
        /// Table key for the set that holds the keys of untyped pulled values; the same number is
        /// also passed to BuiltInType.getSchemaType when untyped items are converted.
        /// </summary>
        private const int UntypedAtomicFingerprint = 631;

        private StringCollator collator;

        /// <summary>
        /// Maps a type fingerprint (all numeric types filed under double) to the set of comparison
        /// keys of pulled values of that type; it is null until the first item arrives and again
        /// after a result has been emitted.
        /// </summary>
        [IKVM.Attributes.Signature("Lnet/sf/saxon/z/IntHashMap<Ljava/util/Set<Lnet/sf/saxon/expr/sort/AtomicMatchKey;>;>;")]
        private IntHashMap lookupTable;

        /// <summary>
        /// Untyped pulled values are kept as they are, so a type group created for a later item
        /// type can still be filled by converting them.
        /// </summary>
        [IKVM.Attributes.Signature("Ljava/util/List<Lnet/sf/saxon/value/UntypedAtomicValue;>;")]
        private List untypedValues;

        private int @operator;
        /// <summary>
        /// Set once true has been sent; later items are then ignored, and close does not send
        /// false.
        /// </summary>
        private bool done;
        private Expression pullOperand;
        private int implicitTimezone;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public GeneralComparisonFeed(Expression expr, int pushedArg, Feed result, XPathContext context)
            : base(expr, result, context) {
            this.done = false;
            GeneralComparison expression = (GeneralComparison) getExpression();
            this.collator = expression.getAtomicComparer().getCollator();
            this.@operator = expression.getSingletonOperator();
            // testValue compares the pushed item against the pulled values in that order, so the
            // operator is flipped when the right operand is pushed: for a < b with b pushed, the
            // test becomes item > pulled value, which is b > a.
            if (pushedArg == 1) {
                this.@operator = Token.inverse(this.@operator);
            }

            // The operand that is not pushed is the one read in full on the first item.
            this.pullOperand = pushedArg != 0 ? expression.getLhsExpression() : expression.getRhsExpression();
            this.implicitTimezone = context.getImplicitTimezone();
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.Signature("(Ljava/util/Set<Lnet/sf/saxon/expr/sort/AtomicMatchKey;>;Lnet/sf/saxon/expr/sort/AtomicMatchKey;)V")]
        private void testValue(Set @set, AtomicMatchKey key) {
            if (this.@operator == Token.FEQ) {
                if (@set.contains(key)) {
                    this.done = true;
                    this.getResult().processItem(BooleanValue.TRUE);
                    this.getResult().close();
                    // The table is dropped after the result is sent, since no further comparison
                    // is needed.
                    this.lookupTable = null;
                    this.getTerminator().terminate();
                }
            } else if (this.@operator == Token.FNE) {
                if (@set.size() > 1 || (@set.size() == 1 && !@set.contains(key))) {
                    this.done = true;
                    this.getResult().processItem(BooleanValue.TRUE);
                    this.getResult().close();
                    this.lookupTable = null;
                    this.getTerminator().terminate();
                }
            } else {
                Iterator iterator = @set.iterator();

                while (iterator.hasNext()) {
                    AtomicMatchKey candidate = (AtomicMatchKey) iterator.next();
                    int comparison = ((System.IComparable) key).CompareTo(candidate);
                    bool matched;
                    switch (this.@operator) {
                        case Token.FLE:
                            matched = comparison <= 0;
                            break;
                        case Token.FLT:
                            matched = comparison < 0;
                            break;
                        case Token.FGE:
                            matched = comparison >= 0;
                            break;
                        case Token.FGT:
                            matched = comparison > 0;
                            break;
                        // Only the four ordered operators reach this scan; any other operator
                        // never matches.
                        default:
                            matched = false;
                            break;
                    }

                    if (matched) {
                        this.done = true;
                        this.getResult().processItem(BooleanValue.TRUE);
                        this.getResult().close();
                        this.lookupTable = null;
                        this.getTerminator().terminate();
                        break;
                    }
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void open(Terminator terminator) {
            // Resetting done and the table makes a reopened feed rebuild its table from the pulled
            // operand on the next item.
            base.open(terminator);
            this.done = false;
            this.lookupTable = null;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
        public override void processItem(Item item) {
            if (!this.done) {
                XPathContext context = this.getContext();
                ConversionRules rules = context.getConfiguration().getConversionRules();
                // Keys for = and != are built unordered; the other operators need ordered keys
                // that CompareTo can rank.
                int ordered = this.@operator != Token.FEQ && this.@operator != Token.FNE ? 1 : 0;
                AtomicValue pulledValue = (AtomicValue) item;
                AtomicMatchKey pulledKey =
                    pulledValue.getXPathComparable(ordered != 0, this.collator, this.implicitTimezone);
                BuiltInAtomicType type1;
                // All numeric types share the double group, so an integer item finds pulled
                // decimals and doubles in one set.
                if (pulledValue is NumericValue) {
                    type1 = BuiltInAtomicType.DOUBLE;
                } else {
                    type1 = ((AtomicValue) item).getPrimitiveType();
                }

                Set @set;
                // First item: the pulled operand is evaluated and read in full here, once per
                // open.
                if (this.lookupTable == null) {
                    this.lookupTable = new IntHashMap(4);
                    this.untypedValues = new ArrayList(4);
                    HashSet untypedSet = new HashSet(10);
                    this.lookupTable.put(UntypedAtomicFingerprint, untypedSet);
                    HashSet typedSet = null;
                    // An untyped item gets no typed group here, because it is tested against every
                    // group further down.
                    if (!(pulledValue is UntypedAtomicValue)) {
                        typedSet = new HashSet(10);
                        this.lookupTable.put(type1.getFingerprint(), typedSet);
                    }

                    SequenceIterator iterator = this.pullOperand.iterate(context);

                    while (true) {
                        AtomicValue value;
                        if ((value = (AtomicValue) iterator.next()) == null) {
                            // The pulled operand is exhausted: each stored untyped value is now
                            // converted to every type in the table, including types first seen
                            // after that value was read, and added to that type's group.
                            Iterator untypedIterator = this.untypedValues.iterator();

                            while (untypedIterator.hasNext()) {
                                UntypedAtomicValue untypedValue = (UntypedAtomicValue) untypedIterator.next();
                                IntIterator keys = this.lookupTable.keyIterator();

                                while (keys.hasNext()) {
                                    int key = keys.next();
                                    Set keySet = (Set) this.lookupTable.get(key);
                                    BuiltInAtomicType keyType =
                                        (BuiltInAtomicType) BuiltInType.getSchemaType(key);
                                    keySet.add(Converter.convert(untypedValue, keyType, rules).getXPathComparable(
                                        ordered != 0, this.collator, this.implicitTimezone));
                                }
                            }
                            break;
                        }

                        // An untyped pulled value goes into the untyped set as it is; when the
                        // item is typed, it also goes into the item's type group after conversion
                        // to that type.
                        if (value is UntypedAtomicValue) {
                            this.untypedValues.add((UntypedAtomicValue) value);
                            untypedSet.add(((UntypedAtomicValue)value).getXPathComparable(ordered != 0,
                                this.collator, this.implicitTimezone));
                            if (typedSet != null) {
                                AtomicValue convertedValue = Converter.convert(value, type1, rules);
                                typedSet.add(
                                    convertedValue.getXPathComparable(ordered != 0, this.collator, this.implicitTimezone));
                                if (type1 != BuiltInAtomicType.UNTYPED_ATOMIC) {
                                    untypedSet.add(value.getXPathComparable(ordered != 0, this.collator, this.implicitTimezone));
                                }
                            }
                        } else {
                            BuiltInAtomicType valueType;
                            if (value is NumericValue) {
                                valueType = BuiltInAtomicType.DOUBLE;
                            } else {
                                valueType = value.getPrimitiveType();
                            }

                            // Typed pulled values are filed under their own type, and the group is
                            // created the first time that type appears.
                            Set valueSet = (Set) this.lookupTable.get(valueType.getFingerprint());
                            if (valueSet == null) {
                                valueSet = new HashSet(10);
                                this.lookupTable.put(valueType.getFingerprint(), valueSet);
                            }

                            valueSet.add(value.getXPathComparable(ordered != 0, this.collator, this.implicitTimezone));
                        }
                    }
                } else {
                    // A later item whose type is not yet in the table gets a new group built from
                    // the stored untyped values converted to that type; typed pulled values of
                    // other types are not added to it.
                    @set = (Set) this.lookupTable.get(type1.getFingerprint());
                    if (@set == null) {
                        HashSet newSet = new HashSet(10);
                        this.lookupTable.put(type1.getFingerprint(), newSet);
                        Iterator untypedIterator = this.untypedValues.iterator();

                        while (untypedIterator.hasNext()) {
                            UntypedAtomicValue untypedValue = (UntypedAtomicValue) untypedIterator.next();
                            AtomicValue convertedValue = Converter.convert(untypedValue, type1, rules);
                            newSet.add(convertedValue.getXPathComparable(ordered != 0, this.collator, this.implicitTimezone));
                        }
                    }
                }

                @set = (Set) this.lookupTable.get(type1.getFingerprint());
                IntIterator keyIterator;
                int fingerprint;
                // An untyped item is converted to each grouped type in turn and tested against
                // that group, stopping once a match has set done.
                if (pulledValue is UntypedAtomicValue) {
                    keyIterator = this.lookupTable.keyIterator();

                    while (keyIterator.hasNext() && !this.done) {
                        fingerprint = keyIterator.next();
                        AtomicValue convertedValue = Converter.convert(pulledValue,
                            (AtomicType) BuiltInType.getSchemaType(fingerprint), rules);
                        @set = (Set) this.lookupTable.get(fingerprint);
                        if (@set != null) {
                            this.testValue(@set,
                                convertedValue.getXPathComparable(ordered != 0, this.collator, this.implicitTimezone));
                        }
                    }
                } else {
                    keyIterator = this.lookupTable.keyIterator();

                    while (keyIterator.hasNext() && !this.done) {
                        fingerprint = keyIterator.next();
                        // A typed item must be comparable with every typed group from the pulled
                        // operand, even groups it is not tested against; otherwise XPTY0004 is
                        // raised before any test runs.
                        if (fingerprint != UntypedAtomicFingerprint) {
                            BuiltInAtomicType schemaType = (BuiltInAtomicType) BuiltInType.getSchemaType(fingerprint);
                            if (type1 != schemaType && !Type.isGuaranteedComparable(type1, schemaType, ordered != 0)) {
                                string message = "Comparison between " + type1.getDisplayName() +
                                               " and " + schemaType.getDisplayName() + " is not allowed";
                                string code = "XPTY0004";
                                Location location = this.getExpression().getLocation();
                                throw new XPathException(message, code, location);
                            }
                        }
                    }

                    // Only the group for the item's own type is searched.
                    this.testValue(@set, pulledKey);
                }
            }
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void close() {
            // No item matched, so the result is false; when done is already set, the result was
            // already closed in testValue and is not closed again.
            if (!this.done) {
                this.getResult().processItem(BooleanValue.FALSE);
                base.close();
                this.lookupTable = null;
            }
        }
    }
}
