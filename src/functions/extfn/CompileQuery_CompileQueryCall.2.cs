/*
 * Compiles the query text given as the first argument into an XQueryExpression, using a fresh
 * static query context from the caller's configuration set to language version three, and returns
 * it wrapped as an ObjectValue; a feature check runs earlier, when the calling expression's static
 * context is supplied.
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
			internal CompileQueryCall()
			{
			}

			public override Sequence call(XPathContext context, Sequence[] array)
			{
				// Only the first item of the first argument is read.
				string stringValue = array[0].head().getStringValue();
				StaticQueryContext staticQueryContext = context.getConfiguration().newStaticQueryContext();
				staticQueryContext.setLanguageVersion(DecimalValue.THREE);
				XQueryExpression expression = staticQueryContext.compileQuery(stringValue);
				// The compiled expression is returned as an opaque object value rather than
				// evaluated here.
				return new ObjectValue(expression);
			}

			public override void supplyStaticContext(StaticContext staticContext, int n, Expression[] array)
			{
				staticContext.getConfiguration().checkLicensedFeature(8, "saxon:compile-query");
			}
		}
	}
}
