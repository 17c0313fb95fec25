using System;
using net.sf.saxon.trans;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace com.weldelia.functions.extfn {
    /**
    * Implement the extension function saxon:decimal-divide(x, y, precision)
    */
    public class DecimalDivide : SystemFunction {
        /**
        * Evaluate the expression
        * @param context the dynamic evaluation context
        * @param arguments the values of the arguments, supplied as SequenceIterators
        * @return a SequenceIterator representing the result of the decimal division.
        * @throws XPathException
        *          if a dynamic error occurs during the evaluation of the expression
        */

        /*@Nullable*/
        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {
            // An empty first or second argument gives an empty result, and the precision argument
            // is then never read.
            NumericValue a0 = (NumericValue) arguments[0].head();
            NumericValue a1 = (NumericValue) arguments[1].head();
            if (a0 == null || a1 == null) {
                return net.sf.saxon.om.ZeroOrOne.empty();
            } else {
                // The precision is the number of digits kept after the decimal point, and the
                // result is truncated toward zero; for example, 10 divided by 3 at precision 2
                // gives 3.33, and -10 divided by 3 gives -3.33.
                int precision = (int) ((IntegerValue) arguments[2].head()).longValue();

                return
                    new net.sf.saxon.om.ZeroOrOne(new BigDecimalValue(a0.getDecimalValue().divide(a1.getDecimalValue(), precision, java.math.BigDecimal.ROUND_DOWN)));
            }

        }

    }
}
