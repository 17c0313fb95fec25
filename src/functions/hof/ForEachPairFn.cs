/*
 * Lazily applies a function to the items at matching positions of two sequences and joins the
 * results in order. call wraps the iterators of the first two arguments in PairedSequenceIterator,
 * which yields each pair as an ObjectValue holding a two-slot Sequence array. A MappingIterator
 * hands each pair to PairMappingFunction, which calls the third argument through applyToPair.
 * Pairing stops at the end of the shorter sequence.
 */
using System;
using com.weldelia.functions.hof;
using IKVM.Attributes;
using IKVM.Runtime;
using java.io;
using java.lang;
using java.util;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
    /*
     * This class implements the fn:for-each-pair() function.
     */

    public class ForEachPairFn : SystemFunction
    {
        private SequenceIterator evalMapPairs(net.sf.saxon.om.Function function, SequenceIterator seq0, SequenceIterator seq1, net.sf.saxon.expr.XPathContext context)
        {
            // Nothing is evaluated here; pairs are built and the function is called only as the
            // returned iterator is read.
            return new net.sf.saxon.expr.MappingIterator(new ForEachPairFn.PairedSequenceIterator(seq0, seq1), new ForEachPairFn.PairMappingFunction(function, context));
        }

        private static SequenceIterator applyToPair(net.sf.saxon.om.Function function, net.sf.saxon.expr.XPathContext context, Item pair)
        {
            // The pair item must be the ObjectValue made by PairedSequenceIterator.next, whose
            // array supplies the two call arguments in order.
            return SystemFunction.dynamicCall(function, context, (Sequence[])((ExternalObject)pair).getObject()).iterate();
        }

        public override net.sf.saxon.type.ItemType getResultItemType(net.sf.saxon.expr.Expression[] args)
        {
            net.sf.saxon.type.ItemType itemType = args[2].getItemType();
            ItemType result;
            // When the function argument's static type gives a result type, its primary item type
            // is used; any other type falls back to any item.
            if (itemType is SpecificFunctionType)
            {
                ItemType primaryType = ((SpecificFunctionType)itemType).getResultType().getPrimaryType();
                result = primaryType;
            }
            else
            {
                result = AnyItemType.getInstance();
            }
            return result;
        }

        public override Sequence call(net.sf.saxon.expr.XPathContext context, Sequence[] arguments)
        {
            // arguments[2].head() takes the function item; the first two arguments are read only
            // through their iterators.
            return SequenceTool.toLazySequence(this.evalMapPairs((net.sf.saxon.om.Function)arguments[2].head(), arguments[0].iterate(), arguments[1].iterate(), context));
        }

        internal class PairedSequenceIterator : System.IDisposable, SequenceIterator, java.io.Closeable, AutoCloseable
        {
            public virtual void close()
            {
                // Both inputs are closed together, whichever one ran out.
                this.seq0.close();
                this.seq1.close();
            }

            public virtual ObjectValue next()
            {
                // With (1,2,3) and (a,b), the first two calls yield (1,a) and (2,b); the third
                // reads 3, finds seq1 empty, closes both and returns null.
                Item first = this.seq0.next();
                if (first == null)
                {
                    this.close();
                    return null;
                }
                Item second = this.seq1.next();
                if (second == null)
                {
                    this.close();
                    return null;
                }
                // The same array object is refilled on each call rather than a new one being
                // allocated.
                this.args[0] = first;
                this.args[1] = second;
                return new ObjectValue(this.args);
            }

            public PairedSequenceIterator(SequenceIterator seq0, SequenceIterator seq1)
            {
                this.args = new net.sf.saxon.om.Sequence[2];
                this.seq0 = seq0;
                this.seq1 = seq1;
            }

            public virtual int getProperties()
            {
                // Zero claims no optional iterator properties.
                return 0;
            }

            Item SequenceIterator.next()
            {
                return this.next();
            }

            public virtual void forEachOrFail(ItemConsumer consumer)
            {
                SequenceIterator.__forEachOrFail(this, consumer);
            }

            public virtual GroundedValue materialize()
            {
                return SequenceIterator.__materialize(this);
            }

            void System.IDisposable.Dispose()
            {
                this.close();
            }

            private Sequence[] args;

            private SequenceIterator seq0;

            private SequenceIterator seq1;
        }

        /// <summary>
        /// Keeps the function and the dynamic context of the call so each pair is evaluated in that
        /// context.
        /// </summary>
        private sealed class PairMappingFunction : net.sf.saxon.expr.MappingFunction
        {
            internal PairMappingFunction(net.sf.saxon.om.Function function, net.sf.saxon.expr.XPathContext context)
            {
                this.function = function;
                this.context = context;
            }

            public net.sf.saxon.om.SequenceIterator map(Item item)
            {
                return ForEachPairFn.applyToPair(this.function, this.context, item);
            }

            private readonly net.sf.saxon.om.Function function;

            private readonly net.sf.saxon.expr.XPathContext context;
        }
    }
}
