/*
 * Streaming adjunct that only hands back an ItemCheckerFeedMaker built from itself and the given
 * expression; the int argument is not used.
 */
using IKVM.Attributes;
using System.Runtime.CompilerServices;
using com.weldelia.stream.feed;
using net.sf.saxon.expr;

namespace com.weldelia.stream.adjunct
{

    public class ItemCheckerAdjunct : StreamingAdjunct {
        [LineNumberTable(16)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public ItemCheckerAdjunct() {
        }

        [LineNumberTable(18)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public override FeedMaker getFeedMaker(Expression expr, int arg) {
            return new ItemCheckerFeedMaker(this, expr);
        }
    }
}
