/*
 * Checks, as items stream through, that a sequence has the cardinality required by a
 * CardinalityChecker, and passes each accepted item on to the result feed. append raises a type
 * error on the first item when only an empty sequence is allowed, or on the second item when more
 * than one is not allowed. close raises one when no item arrived and an empty sequence is not
 * allowed.
 */
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.stream.feed
{
    public class CardinalityCheckingFeed : ItemFeed
    {
        /// <summary>
        /// Counts the items seen, capped at 3, since append stops incrementing once the count
        /// passes 2. This keeps long sequences from overflowing it.
        /// </summary>
        private int count;

        private int requiredCardinality;

        public CardinalityCheckingFeed(Expression checker, Feed result, Stack contextStack)
            : base(checker, result, contextStack)
        {
            count = 0;
            requiredCardinality = ((CardinalityChecker)checker).getRequiredCardinality();
        }

        private void typeError(string message, string errorCode)
        {
            XPathException ex = new XPathException(message, getExpression());
            ex.setIsTypeError(true);
            ex.setErrorCode(errorCode);
            throw ex;
        }

        public override void append(Item item)
        {
            if (count <= 2)
            {
                // The increment always runs. For example, with ALLOWS_ZERO the first item makes
                // count 1 and fails here before it is forwarded.
                if (++count == 1 && requiredCardinality == StaticProperty.ALLOWS_ZERO)
                {
                    RoleLocator roleLocator = ((CardinalityChecker)getExpression()).getRoleLocator();
                    typeError(new StringBuilder().append("The only value allowed for the ").append(roleLocator.getMessage())
                                                 .append(" is an empty sequence").toString(),
                              roleLocator.getErrorCode());
                }
                else if (count == 2 && !Cardinality.allowsMany(requiredCardinality))
                {
                    RoleLocator roleLocator2 = ((CardinalityChecker)getExpression()).getRoleLocator();
                    typeError(new StringBuilder().append("A sequence of more than one item is not allowed as the ")
                                                 .append(roleLocator2.getMessage()).toString(),
                              roleLocator2.getErrorCode());
                }
            }
            // Reached only when no error was thrown, so a rejected item never reaches the result.
            getResult().append(item);
        }

        public override void close()
        {
            if (count == 0 && !Cardinality.allowsZero(requiredCardinality))
            {
                RoleLocator roleLocator = ((CardinalityChecker)getExpression()).getRoleLocator();
                typeError(new StringBuilder().append("An empty sequence is not allowed as the ")
                                             .append(roleLocator.getMessage()).toString(), roleLocator.getErrorCode());
            }
            getResult().close();
        }
    }
}
