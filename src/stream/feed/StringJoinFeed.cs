/*
 * Concatenates the string values of the incoming items, putting a separator between neighbours,
 * and emits the joined string as one item when the sequence closes. The wrapped expression must be
 * a string-join call, because its second argument supplies the separator. The buffer being null
 * marks a batch that has not yet received any item, which lets close emit an empty string for
 * empty input.
 */
namespace com.weldelia.stream.feed {
    public class StringJoinFeed : ItemFeed {
        /// <summary>
        /// This is null until the first item of a batch arrives, and close resets it to null.
        /// </summary>
        private net.sf.saxon.tree.util.FastStringBuffer buffer;
        /// <summary>
        /// Evaluated lazily on the second item. close does not reset it, so it stays cached for
        /// later batches.
        /// </summary>
        private global::java.lang.CharSequence sep;
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 167, 0xeb, 60, 103, 215})]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<" +
            "Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public StringJoinFeed(net.sf.saxon.expr.Expression expr, Feed result, java.util.Stack contextStack) : 
                base(expr, result, contextStack) {
            this.buffer = null;
            this.sep = null;
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{159, 182, 104, 109, 159, 15, 115, 115, 116, 127, 20, 98, 189, 127, 11, 159, 11})]
        public override void append(net.sf.saxon.om.Item item) {
            if (this.buffer == null) {
                // The 100 is only the initial capacity, and the buffer can grow beyond it.
                this.buffer = new net.sf.saxon.tree.util.FastStringBuffer(100);
                // The first item gets no separator in front of it.
                this.buffer.append(item.getStringValueCS());
            }else {
                // The separator is evaluated on the second item and then cached. With other than
                // two arguments the empty string is used. Example: "a", "b", "c" joined with ","
                // gives "a,b,c".
                if (this.sep == null) {
                    // The cast fails if the expression is not a StringJoin.
                    net.sf.saxon.functions.StringJoin sj = (net.sf.saxon.functions.StringJoin)this.getExpression();
                    if (sj.getNumberOfArguments() == 2) {
                        net.sf.saxon.expr.Expression sepExp = sj.getArguments()[1];
                        this.sep = sepExp.evaluateItem(this.getContext()).getStringValueCS();
                    }else {
                        this.sep = "";
                    }
                }
                
                this.buffer.append(this.sep);
                this.buffer.append(item.getStringValueCS());
            }
            
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.ThrowsAttribute(new string[] {
                "net.sf.saxon.trans.XPathException"})]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[]{14, 104, 146, 159, 12, 103, 107})]
        public override void close() {
            if (this.buffer == null) {
                // No item arrived, so the result is a zero-length string rather than an empty
                // sequence.
                this.getResult().append(net.sf.saxon.value.StringValue.EMPTY_STRING);
            }else {
                // For example, the items "x" and "y" with the separator "-" are emitted as the
                // single string "x-y".
                this.getResult().append(new net.sf.saxon.value.StringValue(this.buffer));
            }
            
            // Clearing the buffer lets the next batch start over with a first item that has no
            // separator.
            this.buffer = null;
            this.getResult().close();
        }
    }
}
