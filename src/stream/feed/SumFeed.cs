/*
 * Computes sum() incrementally over a stream of atomic items, keeping only the running total. The
 * first item becomes the total, with untyped values converted to xs:double. Each later item must
 * match the kind of the total: numbers, including converted untyped values, are added
 * arithmetically, and durations are added as durations. Any mix raises FORG0006. close emits the
 * total, or the empty-input value, and then closes the downstream feed.
 */
namespace com.weldelia.stream.feed {
    public class SumFeed : ItemFeed {
        /// <summary>
        /// Null until the first item arrives. Its type, numeric or duration, decides how every
        /// later item is checked and added.
        /// </summary>
        private net.sf.saxon.value.AtomicValue runningTotal;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 171, 0xeb, 61, 199})]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<" +
            "Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public SumFeed(net.sf.saxon.expr.Expression sumExpr, Feed result, java.util.Stack contextStack) : 
                base(sumExpr, result, contextStack) {
            this.runningTotal = null;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 182, 103, 108, 108, 103, 104, 104, 141, 108, 112, 104, 111, 104, 108, 104, 108, 136, 121, 109, 104, 108, 104, 108, 136, 158, 223, 22, 104, 108, 136})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        public override void append(net.sf.saxon.om.Item item) {
            net.sf.saxon.expr.XPathContext context = this.getContext();
            // The double converter is fetched from the configuration's conversion rules on every
            // call.
            net.sf.saxon.lib.ConversionRules rules = context.getConfiguration().getConversionRules();
            net.sf.saxon.type.StringConverter conv = rules.getStringConverter(net.sf.saxon.type.BuiltInAtomicType.DOUBLE);
            // Items must already be atomic values, and any other item fails this cast.
            net.sf.saxon.value.AtomicValue add = (net.sf.saxon.value.AtomicValue)item;
            if (this.runningTotal == null) {
                if (add is net.sf.saxon.value.UntypedAtomicValue) {
                    // For example, an untyped "2.5" becomes the xs:double 2.5 before it is stored
                    // as the total.
                    add = conv.convert(add).asAtomic();
                }
                
                this.runningTotal = add;
            }else if (this.runningTotal is net.sf.saxon.value.NumericValue) {
                if (add is net.sf.saxon.value.UntypedAtomicValue) {
                    // Untyped values are converted to xs:double before the arithmetic, just as for
                    // the first item.
                    add = conv.convert(add).asAtomic();
                }else if (!(add is net.sf.saxon.value.NumericValue)) {
                    net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Input to sum() contains a mix of numeric and non-numeric values");
                    e.setXPathContext(context);
                    e.setErrorCode("FORG0006");
                    throw e;
                }
                
                // The new total replaces the old one, so only one value is held however long the
                // input is.
                this.runningTotal = net.sf.saxon.expr.ArithmeticExpression.compute(this.runningTotal, 0, add, context);
            }else if (this.runningTotal is net.sf.saxon.value.DurationValue) {
                // A duration total accepts only other durations, and untyped values are not
                // converted here.
                if (!(add is net.sf.saxon.value.DurationValue)) {
                    net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException("Input to sum() contains a mix of duration and non-duration values");
                    e.setXPathContext(context);
                    e.setErrorCode("FORG0006");
                    throw e;
                }
                
                // Both operands are cast to DurationValue, which the check above guarantees.
                this.runningTotal = ((net.sf.saxon.value.DurationValue)this.runningTotal).add((net.sf.saxon.value.DurationValue)add);
            }else {
                // This branch is reached on the second item when the first item was neither
                // numeric nor a duration. Its message names the type of the incoming item.
                net.sf.saxon.trans.XPathException e = new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("Input to sum() contains a value of type ").append(add.getPrimitiveType().getDisplayName()).append(" which is neither numeric, nor a duration").toString());
                e.setXPathContext(context);
                e.setErrorCode("FORG0006");
                throw e;
            }
            
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{35, 136, 108, 105, 141, 105, 183, 103, 108, 102})]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        public override void close() {
            // Empty input: the one-argument form gives the integer zero. Otherwise the second
            // argument is evaluated and its item is emitted as the total.
            if (this.runningTotal == null) {
                // The cast fails if the expression is not a Sum.
                net.sf.saxon.functions.Sum sf = (net.sf.saxon.functions.Sum)this.getExpression();
                if (sf.getNumberOfArguments() == 1) {
                    this.runningTotal = net.sf.saxon.value.Int64Value.ZERO;
                }else {
                    net.sf.saxon.expr.Expression arg = sf.getArguments()[1];
                    // The second argument is evaluated only when the input was empty.
                    this.runningTotal = (net.sf.saxon.value.AtomicValue)arg.evaluateItem(this.getContext());
                }
                
            }
            
            // Exactly one item is appended before the downstream feed is closed.
            this.getResult().append(this.runningTotal);
            this.getResult().close();
        }
    }
}
