namespace com.weldelia.stream.feed
{
    using System;
    using GeneralComparison = net.sf.saxon.expr.GeneralComparison;
    using StringCollator = net.sf.saxon.lib.StringCollator;
    using Token = net.sf.saxon.expr.parser.Token;
    using XPathException = net.sf.saxon.trans.XPathException;
    using AtomicValue = net.sf.saxon.value.AtomicValue;
    using BooleanValue = net.sf.saxon.value.BooleanValue;
    using Item = net.sf.saxon.om.Item;
    using SequenceIterator = net.sf.saxon.om.SequenceIterator;
    using Expression = net.sf.saxon.expr.Expression;
    using XPathContext = net.sf.saxon.expr.XPathContext;            

    /// <summary>
    /// A feed for streaming a general comparison in which one operand is a streamed node-set;
    /// the other is constant
    /// </summary>

    public class GeneralComparisonFeed : ItemFeed
    {

        private StringCollator collator;
        /// <summary>
        /// Always oriented as "pushed item operator constant".
        /// </summary>
        internal int @operator;
        private java.util.HashSet lookup = null;
        private Expression pullOperand;
        internal bool done = false;

        /// <summary>
        /// Create a GeneralComparisonFeed
        /// </summary>
        ///  <param name="expr">the expression that is being evaluated in this feed (in clock-work
        /// push mode), provided to this consumer of this feed to give information about the
        /// expected type of the items supplied</param>
        ///  <param name="pushedArg">index of the operand that is evaluated in push mode. Must be 0 or 1</param>
        ///  <param name="result">the destination to which the items will be delivered.</param>
        /// <param name="contextStack">the stack of XPathContext objects for use by the expression that is
        ///                            evaluating this feed when it is clocked into action.</param>

        public GeneralComparisonFeed(Expression expr, int pushedArg, Feed result, java.util.Stack contextStack) : base(expr, result, contextStack)
        {
            collator = ((GeneralComparison)getExpression()).getAtomicComparer().getCollator();
            @operator = ((GeneralComparison)getExpression()).getSingletonOperator();
            if (pushedArg == 1)
            {
                // When the streamed operand is on the right, the operator is inverted so the
                // comparison can be read from the pushed side. For example, 10 < x is evaluated as
                // x > 10.
                @operator = Token.inverse(@operator);
            }
            // 1 - pushedArg selects the other operand: 0 gives 1, and 1 gives 0.
            pullOperand = ((GeneralComparison)getExpression()).getOperands()[1 - pushedArg];
        }

        /// <summary>
        /// open the feed </summary>
        /// <exception cref="XPathException"> if any error occurs </exception>

        public override void open() /*throws XPathException*/
        {
            getResult().open();
            // Resetting done and lookup lets one feed instance evaluate the comparison afresh on
            // each open.
            done = false;
            lookup = null;
        }

        /// <summary>
        /// Deliver an item to the feed. Called by expressions that push nodes into the feed. </summary>
        /// <param name="item"> an item being returned from the expression that is under evaluation
        /// by the streaming framework. It has typically been returned to the feed using a call such as
        /// evaluateItem(context) on a subexpression that is being evaluated in push (clock-work) mode.</param>
        /// <exception cref="net.sf.saxon.trans.XPathException"> if an error occurs while adding the item to the feed,
        /// for example exceeding a buffer size limit.</exception>

        public override void append(Item item) /*throws XPathException*/
        {
            // A general comparison is true if any pair satisfies it. After the first success,
            // later items are ignored.
            if (!done)
            {
                XPathContext context = getContext();
                // = and != use unordered comparables; the other four operators need ordered ones.
                // The same flag is used for both sides, so the values can be compared with each
                // other.
                bool ordered = !(@operator == Token.FEQ || @operator == Token.FNE);
                AtomicValue value = (AtomicValue)item;
                object comparable = value.getXPathComparable(ordered, collator, context);
                // The constant operand is evaluated lazily, on the first pushed item of each open.
                // If no items arrive, it is never evaluated.
                if (lookup == null)
                {
                    lookup = new java.util.HashSet(40);
                    SequenceIterator seq = pullOperand.iterate(context);
                    while (true)
                    {
                        AtomicValue n = (AtomicValue)seq.next();
                        if (n == null)
                        {
                            break;
                        }
                        // Duplicate constants collapse in the set. For example, (1, 1, 2) is
                        // stored as two entries.
                        lookup.add(n.getXPathComparable(ordered, collator, context));
                    }
                }
                if (@operator == Token.FEQ)
                {
                    if (lookup.contains(comparable))
                    {
                        done = true;
                        getResult().append(BooleanValue.TRUE);
                        // The set is released once the answer is known, since no further items
                        // will be examined.
                        lookup = null;
                    }
                }
                else if (@operator == Token.FNE)
                {
                    // With two or more distinct constants, at least one always differs from the
                    // pushed value. For example, with {1, 2} and a pushed 1, 1 != 2 holds.
                    if (lookup.size() > 1 || (lookup.size() == 1 && !lookup.contains(comparable)))
                    {
                        done = true;
                        getResult().append(BooleanValue.TRUE);
                        lookup = null;
                    }
                }
                else
                {
                    // Ordered operators scan every constant for each pushed item, stopping at the
                    // first pair that satisfies the operator.
                    java.util.Iterator iter = lookup.iterator();
                    while (iter.hasNext())
                    {
                        object other = iter.next();
                        // The sign of cresult gives the pushed value relative to the constant. A
                        // negative value means the pushed value is smaller.
                        int cresult = java.lang.Comparable.__Helper.compareTo((IComparable)comparable, other);
                        switch (@operator)
                        {
                            case Token.FLT:
                                if (cresult < 0)
                                {
                                    done = true;
                                    getResult().append(BooleanValue.TRUE);
                                    lookup = null;
                                    return;
                                }
                                break;
                            case Token.FLE:
                                if (cresult <= 0)
                                {
                                    done = true;
                                    getResult().append(BooleanValue.TRUE);
                                    lookup = null;
                                    return;
                                }
                                break;
                            case Token.FGT:
                                if (cresult > 0)
                                {
                                    done = true;
                                    getResult().append(BooleanValue.TRUE);
                                    lookup = null;
                                    return;
                                }
                                break;
                            case Token.FGE:
                                if (cresult >= 0)
                                {
                                    done = true;
                                    getResult().append(BooleanValue.TRUE);
                                    lookup = null;
                                    return;
                                }
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Close the feed. </summary>
        /// <exception cref="XPathException"> if any error occurs </exception>

        public override void close() /*throws XPathException*/
        {
            // If no pair ever matched, including when no items were pushed, FALSE is delivered.
            // Each open/close cycle yields exactly one boolean.
            if (!done)
            {
                getResult().append(BooleanValue.FALSE);
                lookup = null;
            }
            base.close();
        }
    }

}
