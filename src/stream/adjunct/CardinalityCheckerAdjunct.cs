/*
 * Supplies the feed maker for a cardinality check in streaming mode: getFeedMaker ignores its
 * integer argument and returns a new CardinalityCheckerFeedMaker for the expression.
 */
namespace com.weldelia.stream.adjunct {
    using com.weldelia.stream.feed;

  public class CardinalityCheckerAdjunct : StreamingAdjunct {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expr, int arg) {
      return new CardinalityCheckerFeedMaker(this, expr);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public CardinalityCheckerAdjunct() {
    }
  }
}
