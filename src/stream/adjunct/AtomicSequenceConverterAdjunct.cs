/*
 * Supplies the feed maker for an atomic sequence converter in streaming mode: getFeedMaker ignores
 * its integer argument and returns a new AtomicSequenceConverterFeedMaker holding this adjunct and
 * the expression.
 */
namespace com.weldelia.stream.adjunct {
  using java = global::java;
    using com.weldelia.stream.feed;
    using net.sf.saxon.expr;
using net.sf.saxon.om;

  public class AtomicSequenceConverterAdjunct : StreamingAdjunct {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expression, int arg) {
      // A fresh maker is built on every call, and nothing is cached in the adjunct.
      return new AtomicSequenceConverterFeedMaker(this, expression);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AtomicSequenceConverterAdjunct() {
    }
  }
}
