/*
 * Streaming adjunct that only hands back a MinimaxFeedMaker built from itself and the given
 * expression; the int argument is not used.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{

    public class MinimaxAdjunct : StreamingAdjunct {
        [LineNumberTable(15)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public MinimaxAdjunct() {
        }

        [LineNumberTable(17)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FeedMaker getFeedMaker(Expression expression, int arg) {
            return new MinimaxFeedMaker(this, expression);
        }
    }
}
