/*
 * Turns a fork instruction into a watch maker by inverting each child expression separately with
 * one shared inverter, then handing the children and their inversions to a ForkWatchMaker.
 */
namespace com.weldelia.stream.adjunct
{
    using Configuration = net.sf.saxon.Configuration;
    using Expression = net.sf.saxon.expr.Expression;
    using Fork = com.weldelia.xslt3.instruct.Fork;
    using WatchMaker = com.weldelia.stream.watch.WatchMaker;

    public class ForkAdjunct: StreamingAdjunct
    {
        public override WatchMaker getWatchMaker(Expression expression, java.util.List reasonsForFailure)
        {
            Fork fork = (Fork) expression;
            Expression[] children = fork.getChildren();
        
            Configuration config = getConfiguration();
            ExpressionInverter inverter = new ExpressionInverter(config);
            // Slot i holds the inversion of children[i], so the two arrays stay index-aligned.
            Inversion[] inversions = new Inversion[children.Length];
            for (int i=0; i<children.Length; i++) {
                // An exception thrown while inverting any child propagates to the caller.
                inversions[i] = inverter.invertExpression(children[i]);
            }
        
            return new ForkWatchMaker(this, children, inversions);
        }
    }
}
