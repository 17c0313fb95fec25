/*
 * Implements an extension function named sort, which orders the items of its first argument by
 * keys computed from each item. Sort supplies the name and creates a new SortCall for each call
 * site, and SortCall relies on state that the base class's supplyStaticContext sets. At run time,
 * a key function (either the supplied second argument or fn:data) feeds a SortedIterator, which
 * compares keys under the default collation captured at compile time.
 */
namespace com.weldelia.functions.extfn {
    using ikvm.@internal;
    using IKVM.Attributes;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.sort;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using System.Runtime.CompilerServices;
    
    
    public class Sort : GeneralFilterFunction {
        
        [Modifiers(Modifiers.Private | Modifiers.Final | Modifiers.Static)]
        private static net.sf.saxon.om.StructuredQName qName;
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [SpecialName]
        public static void eok() {
        }
        
        [LineNumberTable(27)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public Sort() {
        }
        
        public override net.sf.saxon.om.StructuredQName getFunctionQName() {
            return qName;
        }
        
        [LineNumberTable(48)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override net.sf.saxon.lib.ExtensionFunctionCall makeCallExpression() {
            // Each call site gets its own SortCall, and supplyStaticContext later fills that
            // call's collation and atomizer fields.
            return new SortCall(default(qx));
        }
        
        [LineNumberTable(29)]
        static Sort() {
            com.weldelia.functions.extfn.GeneralFilterFunction.eno();
            qName = new net.sf.saxon.om.StructuredQName("", "http://saxon.sf.net/", "sort");
        }
        
        [SourceFile("Sort.java")]
        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        [Modifiers(Modifiers.Super)]
        internal sealed class SortCall : com.weldelia.functions.extfn.GeneralFilterFunction.GeneralFilterFunctionCall {
            
            [LineNumberTable(52)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private SortCall() {
            }
            
            [LineNumberTable(new byte[] {
                24, 103, 123, 103, 234, 70, 115, 100, 127, 7, 108, 136, 179})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Throws(new string[] {
                    "net.sf.saxon.trans.XPathException"})]
            public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments) {
                // A fresh clean context is created for evaluating the key function, separate from
                // the caller's context.
                XPathContextMajor dc = context.newCleanContext();
                // With two arguments, head() takes the single function item that the argument type
                // guarantees; with one argument, the fn:data item from supplyStaticContext is
                // used, so that method must have run first.
                net.sf.saxon.om.Function keyFunction = arguments.Length == 2 ? ((net.sf.saxon.om.Function)arguments[1].head()) : this.atomizer;
                // One-slot array shared with the mapper created on the next line.
                net.sf.saxon.om.Sequence[] focus = new net.sf.saxon.om.Sequence[1];
                qy sortMapper = new qy(this, focus, keyFunction, dc);
                // The collation is looked up by the name captured at compile time; if the
                // configuration does not know it, the call fails with FOCH0002.
                net.sf.saxon.lib.StringCollator collator = context.getConfiguration().getCollation(this.defaultCollation);
                if (collator == null) {
                    net.sf.saxon.trans.XPathException xe = new net.sf.saxon.trans.XPathException(new java.lang.StringBuilder().append("Unknown collation ").append(this.defaultCollation).toString());
                    xe.setErrorCode("FOCH0002");
                    throw xe;
                }
                // There is a single comparer, so ordering uses one key position compared through
                // the collator.
                net.sf.saxon.expr.sort.AtomicComparer[] comparers = new net.sf.saxon.expr.sort.AtomicComparer[] {
                        new net.sf.saxon.expr.sort.GenericAtomicComparer(collator, context)};
                // The sorted iterator is wrapped as a lazy sequence rather than read here.
                return net.sf.saxon.om.SequenceTool.toLazySequence(new net.sf.saxon.expr.sort.SortedIterator(context, arguments[0].iterate(), sortMapper, comparers, 
                            true));
            }
            
            [LineNumberTable(52)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            [Modifiers(Modifiers.Synthetic)]
            internal SortCall(qx _p1) : 
                    this() {
            }
        }
    }
}
