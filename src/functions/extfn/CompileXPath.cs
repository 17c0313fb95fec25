using System;
using net.sf.saxon.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;
namespace com.weldelia.functions.extfn {
	/**
	* Implement the extension function saxon:compile-XPath(String), which is not supported on this platform
	*/

	public class CompileXPath : SystemFunction {
	    /**
        * Evaluate the expression
        *
        * @param context    XPathContext
        * @param arguments The actual arguments to be supplied
        * @return never returns; a dynamic error is always raised
        */

        /*@NotNull*/
        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {
            // The context and the argument are read, but the call always ends in a dynamic error
            // with code SXJS0001.
            Controller controller = context.getController();
            Configuration config = controller.getConfiguration();
            AtomicValue qVal = (AtomicValue) arguments[0].head();
            throw new net.sf.saxon.trans.XPathException("saxon:compile-XPath() is only supported in Saxon-JS", "SXJS0001");
        }
    }
}
