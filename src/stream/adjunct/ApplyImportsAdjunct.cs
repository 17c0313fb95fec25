/*
 * Supplies the streaming watch maker for an apply-imports expression. It reads the instruction's
 * ordinary and tunnel parameter arrays and passes each one to ApplyTemplatesAdjunct.checkParams.
 * It then returns a new ApplyImportsWatchMaker bound to this adjunct and the expression.
 */
namespace com.weldelia.stream.adjunct {
  using java = global::java;
  using System.Collections.Generic;
    using Sfinstruct = net.sf.saxon.expr.instruct;
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;

    /// <summary>
    /// An adjunct for xsl:apply-imports.
    /// </summary>
  public class ApplyImportsAdjunct : StreamingAdjunct {

    /// <exception cref="net.sf.saxon.trans.XPathException"/>
    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public override com.weldelia.stream.watch.WatchMaker getWatchMaker(net.sf.saxon.expr.Expression expression, java.util.List reasonsForFailure) {
      net.sf.saxon.expr.instruct.WithParam[] withs = ((net.sf.saxon.expr.instruct.ApplyImports)expression).getActualParams();
      net.sf.saxon.expr.instruct.WithParam[] tunnels = ((net.sf.saxon.expr.instruct.ApplyImports)expression).getTunnelParams();
      // Both arrays are checked before the watch maker is built. reasonsForFailure is not used on
      // this path, and the method never returns null.
      ApplyTemplatesAdjunct.checkParams(withs);
      ApplyTemplatesAdjunct.checkParams(tunnels);
      return new ApplyImportsWatchMaker(this, expression);
    }

    [global::System.Runtime.CompilerServices.MethodImpl(global::System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
    public ApplyImportsAdjunct() {
    }
  }
}
