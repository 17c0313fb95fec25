/*
 * Evaluates a multi-branch conditional in streaming mode. The first condition's value arrives at
 * ChooseItemFeed.append as an item; the later conditions and every branch result are evaluated
 * from parallel arrays held by ChooseFeedMaker, and the items of the chosen branch go to the
 * downstream feed.
 */
namespace com.weldelia.stream.adjunct
{
    using com.weldelia.stream.feed;
    using com.weldelia.stream.watch;
    using net.sf.saxon.expr;
    using net.sf.saxon.om;
    using net.sf.saxon.trans;
    using net.sf.saxon.value;
    using java.util;

    internal sealed partial class ChooseItemFeed : ItemFeed
    {
        public override void append(Item item)
        {
            // Only an item equal to BooleanValue.TRUE selects results[0]; any other item,
            // including a non-boolean, falls through to the later conditions.
            if (item.Equals(BooleanValue.TRUE))
            {
                Item item2;
                SequenceIterator iterator = this.maker.results[0].iterate(this.getContext());
                while ((item2 = iterator.next()) != null)
                {
                    this.getResult().append(item2);
                }
            }
            else
            {
                // Starts at 1 because condition 0 was decided by the incoming item; the first
                // later condition with a true effective boolean value wins, and if none holds
                // nothing is appended.
                for (int i = 1; i < this.maker.conditions.Length; i++)
                {
                    if (this.maker.conditions[i].effectiveBooleanValue(this.getContext()))
                    {
                        Item item3;
                        SequenceIterator iterator2 = this.maker.results[i].iterate(this.getContext());
                        while ((item3 = iterator2.next()) != null)
                        {
                            this.getResult().append(item3);
                        }
                        break;
                    }
                }
            }
        }

        internal ChooseItemFeed(ChooseFeedMaker maker, Expression expression, Feed result, Stack contextStack) : base(expression, result, contextStack)
        {
            this.maker = maker;
        }
    }

    internal sealed partial class ChooseFeedMaker : ItemFeedMaker
    {
        public override Feed makeItemFeed(WatchManager watchManager, Feed result, Stack contextStack) => 
            new ChooseItemFeed(this, this.expression, result, contextStack);

        /// <summary>
        /// results[i] is read for every i below conditions.Length, so results must be at least as
        /// long as conditions.
        /// </summary>
        internal ChooseFeedMaker(ChooseAdjunct adjunct, Expression expression, Expression[] results, Expression[] conditions)
        {
            this.adjunct = adjunct;
            this.expression = expression;
            this.results = results;
            this.conditions = conditions;
        }
    }
}
