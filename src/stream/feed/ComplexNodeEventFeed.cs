using com.weldelia.stream.adjunct;
using java.util;
using net.sf.saxon.expr;

namespace com.weldelia.stream.feed
{
    public class ComplexNodeEventFeed : EventFeed
    {
        /**
 * The state passed from processLeft() to processRight() of the instruction.
 */
        private Stack stateStack;

        /**
 * Constructor:
 * @param exp      The expression performed by this feeder
 * @param parentExpressionFeed   The subsequent feed in the Feed pipeline.
 * @param contextStack Reference to the context stack
 */
        public ComplexNodeEventFeed(Expression exp, Feed parentExpressionFeed, Stack contextStack)
            : base(exp, parentExpressionFeed, contextStack)
        {
            // Each feed has its own stack, so nested instructions keep their left and right state
            // apart.
            stateStack = new Stack();
        }

        public override void open()
        {
            base.open();
            ((DivisibleInstruction)getExpression()).processLeft(getContextStack(), stateStack);
        }

        /// <summary>
        /// processRight runs before the base close, so the closing events come ahead of the
        /// downstream close.
        /// </summary>
        public override void close()
        {
            ((DivisibleInstruction)getExpression()).processRight(getContextStack(), stateStack);
            base.close();
        }
    }
}
