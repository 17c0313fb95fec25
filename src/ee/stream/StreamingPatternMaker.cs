/*
 * Turns an expression into a pattern for streamed selection by delegating to Streamability, and
 * gives back null with a readable reason when that conversion yields no pattern.
 */
using System.Collections.Generic;
using IKVM.Runtime;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.trans;
using net.sf.saxon.value;
using Configuration=net.sf.saxon.Configuration;

namespace com.weldelia.ee.stream {
    public class StreamingPatternMaker {

        public StreamingPatternMaker() {
        }

        public static net.sf.saxon.pattern.Pattern makeStreamingPattern(net.sf.saxon.expr.Expression expression, net.sf.saxon.Configuration config, java.util.List reasonForFailure) {
            net.sf.saxon.pattern.Pattern pattern = Streamability.toStreamingPattern(expression, config);
            if (pattern == null) {
                // A message is added only when the list is non-null and still empty, so a more
                // specific reason already recorded stays in place.
                if (reasonForFailure != null && reasonForFailure.isEmpty()) {
                    reasonForFailure.add("Cannot convert the " + expression.getExpressionName() + " expression to a streamed selection");
                }
                return null;
            } else {
                return pattern;
            }
        }
    }
}
