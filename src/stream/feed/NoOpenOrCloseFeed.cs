/*
 * Forwards every appended item unchanged to the result feed, while open and close do nothing at
 * all.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;
using net.sf.saxon.@event;
using net.sf.saxon.om;
using net.sf.saxon.trans;

namespace com.weldelia.stream.feed
{
    public class NoOpenOrCloseFeed : ItemFeed
    {
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 162, 105 })]
        [Signature("(Lnet/sf/saxon/expr/Expression;Lcom/weldelia/stream/feed/Feed;Ljava/util/Stack<Lnet/sf/saxon/expr/XPathContext;>;)V")]
        public NoOpenOrCloseFeed(net.sf.saxon.expr.Expression exp, Feed parentFeed, java.util.Stack contextStack)
            : base(exp, parentFeed, contextStack) { }

        /// <summary>
        /// Empty overrides, so neither the base class's open and close logic nor any open or close
        /// of the result feed runs through this feed.
        /// </summary>
        public override void open() { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        [LineNumberTable(new byte[] { 159, 171, 108 })]
        [Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
        public override void append(net.sf.saxon.om.Item item) {
            // Each item goes straight to the result feed, in arrival order.
            getResult().append(item);
        }

        public override void close() { }
    }
}
