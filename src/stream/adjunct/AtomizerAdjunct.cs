/*
 * Provides two independent routes for streaming atomization. A watch maker is built only when the
 * atomizer's base expression can be turned into a streaming pattern. A feed maker wraps the
 * atomizer expression directly and ignores the integer argument.
 */
namespace com.weldelia.stream.adjunct {
    using java = global::java;
    using System.Collections.Generic;
using net.sf.saxon.expr;

    using com.weldelia.stream.watch;
    using com.weldelia.stream.adjunct;
using com.weldelia.stream.feed;
  public class AtomizerAdjunct : StreamingAdjunct {

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.watch.WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure) {
      net.sf.saxon.expr.Expression baseExp = ((net.sf.saxon.expr.Atomizer) expression).getBaseExpression();
      // The pattern is made from the base expression, not from the atomizer itself. The adjunct
      // supplies the configuration, and any failure reasons are added to the caller's list.
      net.sf.saxon.pattern.Pattern p2 = StreamingPatternMaker.makeStreamingPattern(baseExp, this.getConfiguration(), reasonsForFailure);
      if(p2 != null) {
        return new AtomizerWatchMaker(this, p2);
      }
      // Null tells the caller that no streaming pattern, and so no watch, could be made for this
      // expression.
      return null;
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.feed.FeedMaker getFeedMaker(net.sf.saxon.expr.Expression expr, int arg) {
      return new AtomizerFeedMaker(this, expr);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public AtomizerAdjunct() {
    }
  }
}
