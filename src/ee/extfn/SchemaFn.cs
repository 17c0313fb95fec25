/*
 * Implements saxon:schema() against the current configuration: with no arguments it returns the
 * whole schema as a function item, and with two arguments it looks up a single schema component.
 */
using net.sf.saxon;
using com.weldelia.functions.extfn;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;


namespace com.weldelia.ee.extfn
{
	public class SchemaFn : SystemFunction
	{

        public override Sequence call(XPathContext context, Sequence[] arguments) {
            if (arguments.Length == 0) {
                return context.getConfiguration().getSchemaAsFunctionItem();
            } else if (arguments.Length == 2) {
                // Only the first item of each argument is used, and a null lookup result is
                // returned as the empty sequence, never as null.
                var item = context.getConfiguration().getSchemaComponentAsFunctionItem(arguments[0].head().getStringValue(), (QNameValue) arguments[1].head());
                return item == null ? (Sequence) EmptySequence.getInstance() : item;
            } else {
                throw new XPathException("Call to saxon:schema() requires either 0 or 2 arguments");
            }

        }

	}
}
