/*
 * Implements the call behind saxon:compile-query: static analysis checks a licensed feature first,
 * then at run time the first argument's string is compiled as an XQuery and the compiled
 * expression is returned wrapped in an ObjectValue.
 */
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
    public partial class CompileQuery : ExtensionFunctionDefinition
    {
        internal sealed class CompileQueryCall : ExtensionFunctionCall
        {
            public override void supplyStaticContext(StaticContext context, int iArguments, Expression[] arguments)
            {
                context.getConfiguration().checkLicensedFeature(8, "saxon:compile-query");
            }

            public override Sequence call(XPathContext xPathContext, Sequence[] sequences)
            {
                // Only the first item of the first argument is read, so any further items are
                // ignored.
                string value = sequences[0].head().getStringValue();
                StaticQueryContext staticQueryContext = xPathContext.getConfiguration().newStaticQueryContext();
                staticQueryContext.setLanguageVersion(net.sf.saxon.value.DecimalValue.fvb);
                XQueryExpression xqueryExpression = staticQueryContext.compileQuery(value);
                return new ObjectValue(xqueryExpression);
            }

            private CompileQueryCall()
            {
            }
        }
    }
}
