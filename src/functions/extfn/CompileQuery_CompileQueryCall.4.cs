/*
 * Implements saxon:compile-query, which turns a query string into a compiled XQuery expression at
 * run time and returns it wrapped in an ObjectValue. The licence check happens once in
 * supplyStaticContext, while call does the compiling on each evaluation.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using IKVM.Runtime;
using com.weldelia.functions.extfn;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.lib;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public partial class CompileQuery : ExtensionFunctionDefinition
	{
		[InnerClass(null, Modifiers.Private | Modifiers.Static)]
		[SourceFile("CompileQuery.java")]
		[Modifiers(Modifiers.Super)]
		internal sealed partial class CompileQueryCall : ExtensionFunctionCall
		{
			[LineNumberTable(99)]
			[Modifiers(Modifiers.Synthetic)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			internal CompileQueryCall(CompileQuery.oq accessTag) : this()
			{
			}

			[LineNumberTable(99)]
			[MethodImpl(MethodImplOptions.NoInlining)]
			private CompileQueryCall()
			{
			}

			[LineNumberTable(new byte[]
			{
				97,
				110,
				108,
				104,
				104
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override Sequence call(XPathContext context, Sequence[] arguments)
			{
				// Only the first item of the first argument is read; its string value is the query
				// text.
				Item item = arguments[0].head();
				string query = item.getStringValue();
				StaticQueryContext staticQueryContext = context.getConfiguration().newStaticQueryContext();
				// Queries are always compiled as XQuery 3.0, whatever the caller's own language
				// version.
				staticQueryContext.setLanguageVersion(30);
				XQueryExpression value = staticQueryContext.compileQuery(query);
				return new ObjectValue(value);
			}

			[LineNumberTable(new byte[]
			{
				72,
				190
			})]
			[MethodImpl(MethodImplOptions.NoInlining)]
			[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
			public override void supplyStaticContext(StaticContext context, int locationId, Expression[] arguments)
			{
				// Checked while the calling expression is compiled, so call itself does no licence
				// check.
				context.getConfiguration().checkLicensedFeature(8, "saxon:compile-query", context.getPackageData().getLocalLicenseId());
			}
		}
	}
}
