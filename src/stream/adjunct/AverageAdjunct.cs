/*
 * Supplies the feed maker for a streamed average: getFeedMaker ignores its integer argument and
 * returns a new AverageFeedMaker for the given expression, built fresh on each call.
 */
namespace com.weldelia.stream.adjunct {
  using java = global::java;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;

  public class AverageAdjunct : StreamingAdjunct {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg) {
      return new AverageFeedMaker(this, expression);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AverageAdjunct() {
    }
  }
}
