/*
 * Routes an expression's output into an enclosing conditional block according to whether that
 * block already has content. While the block's feed reports itself empty, items and events are
 * held back as tentative content; once it is non-empty, they go straight to the downstream feed.
 * Single items take the processItem path. Node events arriving through getReceiver are captured in
 * a tiny tree that is built lazily and handed to the block as one root node when its receiver is
 * closed.
 */
using System.Runtime.CompilerServices;
using com.weldelia.ee.stream.adjunct;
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
public class OnNonEmptyAdjunct : TransmissionAdjunct
{
    [LineNumberTable(19)]
    
    public OnNonEmptyAdjunct()
    {
    }

    [LineNumberTable(23)]
    [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
    
    public override Feed makeItemFeed(WatchManager watchManager, Feed @out, XPathContext context)
    {
        // @out serves both as the result passed to the base ItemFeed and as the output whose
        // emptiness is tested.
        return new NonEmptyFeed(this, @out, context, @out);
    }

[EnclosingMethod(null, "makeItemFeed", "(Lcom.weldelia.ee.stream.watch.WatchManager;Lcom.weldelia.ee.stream.feed.Feed;Lnet.sf.saxon.expr.XPathContext;)Lcom.weldelia.ee.stream.feed.Feed;")]
internal class NonEmptyFeed : ItemFeed
{
        
        [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
        internal OnNonEmptyAdjunct adjunct;
        
        [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
        internal Feed output;
        [Modifiers(Modifiers.Final)]
        internal ConditionalBlockAdjunct.ConditionalBlockFeed nextFeed;
        
        private SequenceReceiver builder;
        [LineNumberTable(new byte[] {
            159, 165, 121, 113
        })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        
        internal NonEmptyFeed(OnNonEmptyAdjunct adjunct, Feed result, XPathContext context, Feed output) : base(result, context)
        {
            this.adjunct = adjunct;
            this.output = output;
            // The output must be a ConditionalBlockFeed, or construction fails on this cast;
            // output and nextFeed are the same object seen under two types.
            nextFeed = (ConditionalBlockAdjunct.ConditionalBlockFeed)this.output;
            // The tree builder is created on demand in getReceiver, and only when events arrive
            // while the block is empty.
            builder = null;
        }
        [LineNumberTable(new byte[] {
            159, 171, 109, 142, 142
        })]
        [Signature("(Lnet/sf/saxon/om/Item<*>;)V")]
        [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
        [MethodImpl(MethodImplOptions.NoInlining)]
        
        public override void processItem(Item item)
        {
            // Emptiness is tested for each item, so any item arriving after the block gains
            // content bypasses the tentative path.
            if (!nextFeed.isEmpty())
            {
                output.processItem(item);
            }
            else
            {
                nextFeed.addTentativeContent(item);
            }
        }
        [LineNumberTable(new byte[] {
            159, 180, 109, 108, 104, 135, 113, 103,
            238, 71, 189, 2, 97, 140
        })]
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override Receiver getReceiver()
        {
            // The non-empty check comes first, so even after a builder exists, a block that has
            // since gained content receives events directly.
            if (!nextFeed.isEmpty())
            {
                return output.getReceiver();
            }
            if (builder != null)
            {
                // Returning the cached builder keeps events from repeated calls in the same tree
                // rather than starting a new one.
                return builder;
            }
            TinyBuilder tinyBuilder = new TinyBuilder(getPipelineConfiguration());
            // Events pass through TreeReceiver into the TinyBuilder; the outer
            // TentativeContentReceiver changes only what happens on close.
            builder = new TentativeContentReceiver(this, new TreeReceiver(tinyBuilder), tinyBuilder);
            try
            {
                builder.open();
            }
            catch (XPathException e)
            {
                // getReceiver declares no checked exception, so a failure to open is raised as an
                // AssertionError instead of an XPathException.
                throw new AssertionError(e);
            }
            return builder;
        }
        [EnclosingMethod(null, "getReceiver", "()Lnet.sf.saxon.event.Receiver;")]
        internal class TentativeContentReceiver : ProxyReceiver
        {
            
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal TinyBuilder treeBuilder;
            [Modifiers(Modifiers.Final | Modifiers.Synthetic)]
            internal NonEmptyFeed owner;
            [LineNumberTable(45)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            
            internal TentativeContentReceiver(NonEmptyFeed owner, Receiver subject, TinyBuilder treeBuilder) : base(subject)
            {
                this.owner = owner;
                this.treeBuilder = treeBuilder;
            }
            [LineNumberTable(new byte[] {
                159, 190, 125
            })]
            [Throws(new string[] {"net.sf.saxon.trans.XPathException"})]
            
            public override void close()
            {
                // On close, the root of the tree built so far is handed to the block as tentative
                // content, rather than passing the close on to the wrapped receiver.
                owner.nextFeed.addTentativeContent(treeBuilder.getCurrentRoot());
            }
        }
    }
}
}
