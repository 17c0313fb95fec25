using net.sf.saxon.trans;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.style;
using net.sf.saxon.value;
namespace com.weldelia.functions.extfn {
	/**
	* Implement the extension function saxon:compile-stylesheet(node-set?)
	*/

	public class CompileStylesheet : SystemFunction {
	    /**
        * Evaluate the expression
        *
        * @param context    XPathContext
        * @param arguments The actual arguments to be supplied
        * @return a SequenceIterator giving the result of the function, a compiled stylesheet
        */

        /*@NotNull*/
        public override net.sf.saxon.om.Sequence call(/*@NotNull*/ net.sf.saxon.expr.XPathContext context, /*@NotNull*/ net.sf.saxon.om.Sequence[] arguments) /*throws XPathException*/ {

            // The argument is optional; its first item is taken as the stylesheet root node.
            net.sf.saxon.om.NodeInfo sourceDoc = (net.sf.saxon.om.NodeInfo) arguments[0].head();
            Configuration config = context.getConfiguration();
            // A copy of the default compiler settings is used, so the listener and resolver set
            // here do not alter the configuration's defaults.
            CompilerInfo compilerInfo = new CompilerInfo(config.getDefaultXsltCompilerInfo());
            compilerInfo.setErrorListener(context.getErrorListener());
            compilerInfo.setURIResolver(context.getURIResolver());
            PreparedStylesheet ss = Compilation.compileSingletonPackage(config, compilerInfo, sourceDoc);
            // The compiled stylesheet is returned wrapped as an opaque object value.
            return new ObjectValue(ss);
        }
    }
}
