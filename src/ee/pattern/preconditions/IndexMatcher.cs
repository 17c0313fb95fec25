/*
 * Finds the rules whose indexed precondition matches an item, handing them out one at a time as a
 * SequenceIterator. prepareEval stores the item and context and restarts the walk over the index
 * bases of the ComparisonPredicateIndex. next moves through three nested levels. For each base it
 * evaluates that base against the item, for each resulting item it looks up rule cases keyed by
 * the atomized value, and it returns the rule of each case whose own test passes. State persists
 * between calls, so each next resumes where the last stopped, and null marks exhaustion.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.ee.pattern.preconditions
{
    
    [Implements(new string[] { "net.sf.saxon.om.SequenceIterator" })]
    public class IndexMatcher : Matcher, SequenceIterator {
        internal ComparisonPredicateIndex comparisonPredicateIndex;
        private Item item;
        private XPathContext context;
        [Signature("Ljava/util/Iterator<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$IndexBase;>;")]
        private Iterator bases;
        [Signature("Ljava/util/Iterator<Ljava/util/Map$Entry<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$IndexBase;Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$RuleIndex;>;>;")]
        private Iterator basesEntries;
        // Items produced by evaluating the current index base against the item.
        private SequenceIterator si;
        private Item sitem;
        [Signature("Ljava/util/Iterator<Lcom/weldelia/ee/pattern/preconditions/ComparisonPredicateIndex$RuleCase;>;")]
        private Iterator ruleCaseIterator;
        private ComparisonPredicateIndex.RuleIndex ruleIndex;
        
        [LineNumberTable(new byte[] { 159, 187, 233, 61, 199, 103 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IndexMatcher(ComparisonPredicateIndex comparisonPredicateIndex, SimpleMode mode) : base(mode)
        {
            ruleIndex = null;
            this.comparisonPredicateIndex = comparisonPredicateIndex;
        }
        
        [LineNumberTable(new byte[] { 23, 103, 103, 103, 155 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void initSearchIteration()
        {
            // Clearing the inner iterators keeps leftovers from a previous item from being
            // resumed.
            ruleCaseIterator = null;
            si = null;
            ruleIndex = null;
            bases = comparisonPredicateIndex.indicies.keySet().iterator();
        }
        
        [LineNumberTable(new byte[] { 40, 117, 109, 113, 116, 140, 130, 112, 152, 127, 7, 104, 236, 69, 226, 74, 112, 146, 157, 121, 223, 7, 2, 98, 135 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        [Signature("()Lnet/sf/saxon/value/ObjectValue<Lnet/sf/saxon/trans/Rule;>;")]
        public virtual ObjectValue next()
        {
            try
            {
                // First level: resume the current key's cases and return the first rule whose case
                // matches.
                if (ruleCaseIterator != null && ruleCaseIterator.hasNext())
                {
                    while (ruleCaseIterator.hasNext())
                    {
                        ComparisonPredicateIndex.RuleCase ruleCase = (ComparisonPredicateIndex.RuleCase)ruleCaseIterator.next();
                        
                        if (ruleCase.matches(item, context))
                        {
                            return ruleCase.rule;
                        }
                    }
                }
                // Second level: pull items from the current base's result until one has a key
                // present in the rule index. ruleIndex.iterator returns null for absent keys,
                // which keeps the loop going.
                if (si != null && ruleIndex != null)
                {
                    Item current;
                    do
                    {
                        current = si.next();
                        this.sitem = current;
                        if (current == null)
                        {
                            break;
                        }

                        // The key is the first atomized value of the item, converted with
                        // asMapKey. For example, if a base yields three items and only the
                        // second's key is indexed, the first is skipped and the cases for the
                        // second are examined.
                        ruleCaseIterator = ruleIndex.iterator(this.sitem.atomize().head().asMapKey());
                    } while (ruleCaseIterator == null);

                    // The recursive call re-enters the first level with the new case iterator. If
                    // the base's items are exhausted, control falls through to the next base.
                    if (current != null)
                    {
                        return next();
                    }
                }
                // Third level: advance to the next base, fetch its rule index, evaluate it against
                // the item and recurse. When no bases remain, next returns null.
                if (bases.hasNext())
                {
                    ComparisonPredicateIndex.IndexBase indexBase = (ComparisonPredicateIndex.IndexBase)bases.next();
                    
                    this.ruleIndex = (ComparisonPredicateIndex.RuleIndex)comparisonPredicateIndex.indicies.get(indexBase);
                    this.si = indexBase.eval(item, context);
                    return next();
                }
            }
            catch (XPathException ex)
            {
                ex.printStackTrace();
            }
            return null;
        }
        
        [LineNumberTable(new byte[] { 0, 234, 56, 231, 73 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public IndexMatcher(RealPreconditions p, SimpleMode mode) : base(p, mode)
        {
            // Passes p to the base Matcher and leaves comparisonPredicateIndex unset.
            ruleIndex = null;
        }
        
        [LineNumberTable(new byte[] { 13, 103, 103, 104 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual void prepareEval(Item item, XPathContext context)
        {
            this.item = item;
            this.context = context;
            initSearchIteration();
        }
        
        public virtual void close()
        {
        }
        
        [LineNumberTable((ushort)139)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public virtual SequenceIterator getAnother()
        {
            // The new matcher shares the index and mode but holds no item, so prepareEval must be
            // called before it is iterated.
            return new IndexMatcher(comparisonPredicateIndex, mode);
        }
        
        public virtual int getProperties()
        {
            // Reports no special iterator properties.
            return 0;
        }
        
        [HideFromJava]
        Item SequenceIterator.next()
        {
            // Bridges the interface's Item-typed next to the ObjectValue-returning next above.
            return next();
        }
    }
}
