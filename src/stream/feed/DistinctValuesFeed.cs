/*
 * Passes each streamed atomic item on to the result feed only the first time its comparison key is
 * seen, so first occurrences keep their order. open chooses the comparer that defines equality and
 * opens the result. append then keys each item through that comparer and records the key in a hash
 * set shared by every append for the life of the feed.
 */
namespace com.weldelia.stream.feed {
    public class DistinctValuesFeed : ItemFeed {
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)170, (byte)235, (byte)61, (byte)205 })]
        [IKVM.Attributes.SignatureAttribute("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public DistinctValuesFeed(net.sf.saxon.expr.Expression expr, com.weldelia.stream.feed.Feed result, java.util.Stack contextStack) : base(expr, result, contextStack) {
            // The set is filled only by append and grows by one entry for each new distinct key.
            lookup = new java.util.HashSet(40);
        }
        
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)174, (byte)118, (byte)104, (byte)103, (byte)127, (byte)9, (byte)158, (byte)107 })]
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void open() {
            // The expression's own comparer is preferred. When it has none, a sort comparer is
            // built from the collation and from the primitive type of argument 0's static item
            // type.
            atomicComparer = ((net.sf.saxon.functions.DistinctValues)getExpression()).getAtomicComparer();
            if (atomicComparer == null) {
                net.sf.saxon.expr.XPathContext context = getContext();
                int primitiveType = ((net.sf.saxon.functions.DistinctValues)getExpression()).getArguments()[0].getItemType(context.getConfiguration().getTypeHierarchy()).getPrimitiveType();
                atomicComparer = net.sf.saxon.expr.sort.AtomicSortComparer.makeSortComparer(((net.sf.saxon.functions.DistinctValues)getExpression()).getCollator(context), primitiveType, context);
            }
            getResult().open();
        }
        
        [IKVM.Attributes.ThrowsAttribute(new string[] { "net.sf.saxon.trans.XPathException" })]
        [IKVM.Attributes.LineNumberTableAttribute(new byte[] { (byte)159, (byte)191, (byte)103, (byte)109, (byte)142, (byte)140 })]
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public override void append(net.sf.saxon.om.Item item) {
            // Items must be atomic; any other item fails this cast.
            net.sf.saxon.value.AtomicValue value = (net.sf.saxon.value.AtomicValue)item;
            net.sf.saxon.expr.sort.ComparisonKey key = atomicComparer.getComparisonKey(value);
            // HashSet.add returns false for a key that is already present. So for input 1, 2, 1
            // only 1 and 2 are forwarded.
            if (lookup.add(key)) {
                getResult().append(item);
            }
        }
        
        private net.sf.saxon.expr.sort.AtomicComparer atomicComparer;
        
        [IKVM.Attributes.SignatureAttribute("Ljava/util/HashSet<Lnet/sf/saxon/expr/sort/ComparisonKey;>;")]
        private java.util.HashSet lookup;
    }
}
