/*
 * Supplies the feed maker for a block expression. It passes the integer argument through unchanged
 * as the third argument of a new BlockEventFeedMaker, together with this adjunct and the
 * expression.
 */
namespace com.weldelia.stream.adjunct {
    using com.weldelia.stream.feed;

  public class BlockAdjunct : StreamingAdjunct {

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg) {
      return new BlockEventFeedMaker(this, expression, arg);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public BlockAdjunct() {
    }
  }
}
