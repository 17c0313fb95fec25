/*
 * Supplies the watch maker for a reference to a group variable in a streamed for-each-group. It
 * takes the controlling for-each-group and turns its select expression into a streaming pattern.
 * It then pairs that pattern with the grouping algorithm in a GroupVariableWatchMaker.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using java.util;
using com.weldelia.stream.watch;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.pattern;

namespace com.weldelia.stream.adjunct
{

    public class GroupVariableReferenceAdjunct : StreamingAdjunct {
        [LineNumberTable(18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public GroupVariableReferenceAdjunct() {
        }

        [Signature("(Lnet/sf/saxon/expr/Expression;Ljava/util/List<Ljava/lang/String;>;)Lcom/weldelia/stream/watch/WatchMaker;")]
        [LineNumberTable(new byte[] { 159, 164, 103, 103, 103, 110, 105, 99, 238, 83 })]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override WatchMaker getWatchMaker(Expression expression, List reasonsForFailure) {
            // The cast requires a GroupVariableReference; any other expression type makes the cast
            // fail.
            GroupVariableReference reference = (GroupVariableReference)expression;
            ForEachGroup forEachGroup = reference.getControllingExpression();
            Expression select = forEachGroup.getSelectExpression();
            // reasonsForFailure is passed straight to the pattern maker.
            Pattern selectPattern = StreamingPatternMaker.makeStreamingPattern(select, getConfiguration(), reasonsForFailure);
            int algorithm = forEachGroup.getAlgorithm();
            // A null pattern means the select expression could not be made streamable, and the
            // method then returns null instead of a watch maker.
            if (selectPattern != null) {
                return new GroupVariableWatchMaker(this, algorithm, reference, forEachGroup, selectPattern);
            }
            return null;
        }
    }
}
