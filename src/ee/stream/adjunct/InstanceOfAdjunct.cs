/*
 * Streams an instance-of test over a sequence. InstanceOfFeed checks each item against the
 * required item type and counts items against the required cardinality. It writes a single boolean
 * to the result: false as soon as a mismatch is seen (after which it terminates the input), or the
 * final verdict at close.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using ikvm.@internal;
using com.weldelia.ee.stream.feed;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.stream.adjunct {
    [Implements(new string[]{ "com.weldelia.ee.stream.feed.FeedMaker"})]
    public class InstanceOfAdjunct : InspectionAdjunct, FeedMaker{
        [LineNumberTable(20)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public InstanceOfAdjunct(){
        }

        [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
        [LineNumberTable(24)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual com.weldelia.ee.stream.feed.Feed makeItemFeed(com.weldelia.ee.stream.watch.WatchManager watchManager, com.weldelia.ee.stream.feed.Feed @out, XPathContext context){
            // The watch manager is not used. Each call returns a new feed bound to this
            // expression.
            return new InstanceOfAdjunct.InstanceOfFeed(this.getExpression(), @out, context);
        }

        [Modifiers(Modifiers.Synthetic | Modifiers.Static)]
        [LineNumberTable(11)]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void __clinit()
        {
        }

        [HideFromJava]
        static InstanceOfAdjunct(){
            InspectionAdjunct.__clinit();
        }

        [InnerClass(null, Modifiers.Private | Modifiers.Static)]
        internal class InstanceOfFeed : com.weldelia.ee.stream.feed.ItemFeed{
            internal ItemType itemType;
            /// <summary>
            /// Number of items checked so far. Only the values 0 and 2 drive the cardinality tests.
            /// </summary>
            internal int count;
            internal int cardinality;
            internal bool matchesSoFar;

            [LineNumberTable(new byte[]{159, 178, 107, 113, 113, 103})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public InstanceOfFeed(Expression expression, com.weldelia.ee.stream.feed.Feed @out, XPathContext context) : base(expression, @out, context){
                this.itemType = ((InstanceOfExpression) expression).getRequiredItemType();
                this.cardinality = ((InstanceOfExpression) expression).getRequiredCardinality();
                this.matchesSoFar = true;
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{159, 186, 103, 103, 103})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void open(com.weldelia.ee.stream.watch.Terminator terminator)
            {
                base.open(terminator);
                this.count = 0;
                // Reset on every open, so a feed reused across several inputs starts each one with
                // count 0 and a tentative true.
                this.matchesSoFar = true;
            }

            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [LineNumberTable(new byte[]{1, 107, 126, 135, 110, 118, 135, 104, 112, 107, 173})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void processItem(Item item){
                // Once false has been written, later items are ignored.
                if (!this.matchesSoFar)
                    return;
                if (!this.itemType.matches(item, this.getContext().getConfiguration().getTypeHierarchy()))
                    this.matchesSoFar = false;
                ++this.count;
                // A second item is enough to break a cardinality that allows at most one. For
                // example, under exactly-one, items a and b give false at b without reading
                // further.
                if (this.count == 2 && !Cardinality.allowsMany(this.cardinality))
                    this.matchesSoFar = false;
                if (this.matchesSoFar)
                    return;
                // The answer is already known, so false is written, the result is closed, and the
                // terminator is asked to stop feeding input.
                this.getResult().processItem(BooleanValue.FALSE);
                this.getResult().close();
                this.getTerminator().terminate();
            }

            [LineNumberTable(new byte[]{19, 104, 117, 135, 118, 141})]
            [Throws(new string[]{"net.sf.saxon.trans.XPathException"})]
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void close()
            {
                // False was already written and closed in processItem, so returning here avoids
                // closing the result twice.
                if (!this.matchesSoFar)
                    return;
                // An empty input passes only if the cardinality permits zero items. For example,
                // exactly-one with no items yields false.
                if (this.count == 0 && !Cardinality.allowsZero(this.cardinality))
                    this.matchesSoFar = false;
                this.getResult().processItem(BooleanValue.@get(this.matchesSoFar));
                this.getResult().close();
            }
        }
    }
}
