/*
 * Builds a per-evaluation filter whose verdict on each item depends on whether the enclosing
 * conditional block's feed is still empty. OnEmptyAdjunct only creates the filter. The
 * EmptinessFilter holds the downstream ConditionalBlockFeed and remembers the first position at
 * which that feed was seen empty, and from then on it stops consulting the feed for later
 * positions.
 */
using System;
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.feed;
using com.weldelia.ee.stream.watch;
using ikvm.@internal;
using IKVM.Runtime;
using IKVM.Attributes;
using java.io;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.@event;
using net.sf.saxon.trans;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.value;
using net.sf.saxon.tree.wrapper;
using java.lang;
using net.sf.saxon.expr.sort;
using net.sf.saxon.expr.flwor;
using net.sf.saxon.ma.arrays;
namespace com.weldelia.ee.stream.adjunct{
public class OnEmptyAdjunct : FilteringAdjunct
{
    [LineNumberTable(13)]
    
    public OnEmptyAdjunct()
    {
    }

    [method: LineNumberTable(new byte[] {
        159, 168, 103
    })]
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
    
    public override FilteringFeed.Filter makeFilter(XPathContext context, Feed @out)
    {
        // The output feed must be a ConditionalBlockFeed; any other feed type fails here with a
        // cast exception.
        ConditionalBlockAdjunct.ConditionalBlockFeed blockFeed = (ConditionalBlockAdjunct.ConditionalBlockFeed)@out;
        return new EmptinessFilter(this, blockFeed);
    }

[EnclosingMethod(null, "makeFilter", "(Lnet.sf.saxon.expr.XPathContext;Lcom.weldelia.ee.stream.feed.Feed;)Lcom.weldelia.ee.stream.feed.FilteringFeed$Filter;")]
internal class EmptinessFilter : java.lang.Object, FilteringFeed.Filter
{
        
        [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
        internal OnEmptyAdjunct adjunct;
        
        [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
        internal ConditionalBlockAdjunct.ConditionalBlockFeed blockFeed;
        [LineNumberTable(new byte[] {
            159, 169, 118
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        
        internal EmptinessFilter(OnEmptyAdjunct adjunct, ConditionalBlockAdjunct.ConditionalBlockFeed blockFeed)
        {
            this.adjunct = adjunct;
            this.blockFeed = blockFeed;
            // Starting at int.MaxValue means no position passes the first test in matches until
            // the block has actually been seen empty.
            firstMatch = 2147483647;
        }
        [LineNumberTable(new byte[] {
            159, 175, 105, 98, 109, 103, 130
        })]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        
        public virtual int matches(Item item, int position)
        {
            int result;
            // Example: positions 1 and 2 with a non-empty block return 2; at position 3 the block
            // is empty, so firstMatch becomes 3 and 1 is returned; position 4 then returns 1
            // without checking the block.
            if (position > firstMatch)
            {
                result = 1;
            }
            else if (blockFeed.isEmpty())
            {
                firstMatch = position;
                result = 1;
            }
            else
            {
                // While the block has content, firstMatch is left unchanged, so the block's
                // emptiness is checked again for the next item.
                result = 2;
            }
            return result;
        }
        internal int firstMatch;
    }
}
}
