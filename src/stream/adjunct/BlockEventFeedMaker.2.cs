/*
 * Creates the BlockEventFeed for a block whose child at childIndex is streamed. The maker passes
 * itself to the feed, which reads childIndex back from it when opening and closing.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;

    using IKVM.Attributes;

    using java.util;

    using net.sf.saxon.expr;

    [EnclosingMethod("com.weldelia.stream.adjunct.BlockAdjunct", "getFeedMaker", "(Lnet.sf.saxon.expr.Expression;I)Lcom.weldelia.stream.feed.FeedMaker;")]
    [Modifiers(Modifiers.Super)]
    [SourceFile("BlockAdjunct.java")]
    internal sealed class BlockEventFeedMaker : EventFeedMaker
    {
        private readonly BlockAdjunct adjunct;
        private readonly Expression expression;
        /// <summary>
        /// Zero-based position of the streamed child among the block's children. Children before it
        /// are emitted at open and those after it at close.
        /// </summary>
        internal readonly int childIndex;

        [LineNumberTable(27)]
        public override EventFeed makeEventFeed(WatchManager watchMan, Feed output, java.util.Stack context)
        {
            return new BlockEventFeed(this, expression, output, context);
        }

        [LineNumberTable(25)]
        internal BlockEventFeedMaker(BlockAdjunct adjunct, Expression expression, int childIndex)
            : base()
        {
            this.adjunct = adjunct;
            this.expression = expression;
            this.childIndex = childIndex;
        }
    }
}
