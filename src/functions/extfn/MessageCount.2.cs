/*
 * Reports how many messages have been counted by the controller's message counters. These are held
 * in a map from StructuredQName to Integer. With no name it sums every counter, and with a name it
 * returns that counter alone.
 */
using System;
using net.sf.saxon.trans;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;
using Iterator=java.util.Iterator;
using Map=java.util.Map;
namespace com.weldelia.functions.extfn {
	/**
	* Implement the extension function saxon:message-count(name?)
	*/

   public class MessageCount : SystemFunction {
        /*@Nullable*/
        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {
            Map map = context.getController().getMessageCounters();
            QNameValue qname = (QNameValue) arguments[0].head();
            if (qname == null) {
                // sum all the values
                long total = 0;
                // The total is a long, so adding many int counters cannot overflow; counters of 2
                // and 3 give 5, and an empty map gives 0.
                Iterator iter = map.values().iterator();
                while (iter.hasNext()) {
                    total += ((java.lang.Integer) iter.next()).intValue();
                }

                return new Int64Value(total);
            } else {
                java.lang.Integer res = (java.lang.Integer) map.get(qname.getStructuredQName());
                // A name that has no entry in the map counts as zero rather than being treated as
                // an error.
                int count = res == null ? 0 : res.intValue();
                return new Int64Value(count);
            }
        }
    }
}
