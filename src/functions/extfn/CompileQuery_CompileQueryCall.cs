/*
 * Compiles the string value of an extension function's first argument as an XQuery query and
 * returns the compiled expression wrapped in an object value. During static analysis it checks a
 * licensed feature. Each call then builds a new static query context from the dynamic context's
 * configuration.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public partial class CompileQuery
	{
		[Modifiers(Modifiers.Super)]
		[SourceFile("CompileQuery.java")]
		[InnerClass(null, Modifiers.Private | Modifiers.Final)]
		internal sealed class CompileQueryCall : ExtensionFunctionCall
		{
			[LineNumberTable(99)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal CompileQueryCall()
			{
			}

			[Throws(new[] { "net.sf.saxon.trans.XPathException" })]
			[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/value/ObjectValue<Lnet/sf/saxon/query/XQueryExpression;>;")]
			[LineNumberTable(new byte[] { 97, 110, 108, 104, 104 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Only the first item of the first argument is read, and any further items are
				// ignored.
				string queryExpressionSource = arguments[0].head().getStringValue();
				StaticQueryContext staticContext = context.getConfiguration().newStaticQueryContext();
				// This is set before compileQuery so that the compiler uses this language version.
				staticContext.setLanguageVersion(30);
				XQueryExpression query = staticContext.compileQuery(queryExpressionSource);
				return new ObjectValue(query);
			}

			[Throws(new[] { "net.sf.saxon.trans.XPathException" })]
			[LineNumberTable(new byte[] { 72, 141, 10, 167 })]
			[MethodImpl(MethodImplOptions.NoInlining)]
			public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
			{
				// This runs during static analysis of the calling expression, so the licence check
				// happens before any call executes.
				context.getConfiguration().checkLicensedFeature(8, "saxon:compile-query", context.getPackageData().getLocalLicenseId());
			}
		}
	}
}
