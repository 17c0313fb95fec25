/*
 * Compiles the string value of its first argument as an XQuery query in a fresh static query
 * context from the configuration. The compiled expression is returned wrapped in an ObjectValue,
 * so the calling code receives it as an external object.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using com.weldelia.functions.extfn;
using IKVM.Attributes;
using IKVM.Runtime;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class CompileQuery : SystemFunction
	{
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		[Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/value/ExternalObject<Lnet/sf/saxon/query/XQueryExpression;>;")]
		[LineNumberTable(new byte[]
		{
			159,
			180,
			110,
			108,
			104,
			104
		})]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			// Only the first item of the argument is used; any later items are ignored.
			string stringValue = arguments[0].head().getStringValue();
			StaticQueryContext staticQueryContext = context.getConfiguration().newStaticQueryContext();
			// The language version is set before compileQuery so it governs how the query text is
			// parsed.
			staticQueryContext.setLanguageVersion(31);
			XQueryExpression queryExecutable = staticQueryContext.compileQuery(stringValue);
			return new ObjectValue(queryExecutable);
		}

		[LineNumberTable((ushort)17)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public CompileQuery()
		{
		}
	}
}
