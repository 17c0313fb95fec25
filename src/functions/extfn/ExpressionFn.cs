/*
 * Compiles an XPath expression string without evaluating it and returns the PreparedExpression
 * wrapped in an object value. An optional second argument node supplies the namespaces; otherwise
 * the call site's namespaces and the static base URI are used.
 */
namespace com.weldelia.functions.extfn
{
	public class ExpressionFn : com.weldelia.functions.extfn.Evaluate
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/value/ExternalObject<Lcom/weldelia/functions/extfn/Evaluate$PreparedExpression;>;")]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			159,
			160,
			103,
			110,
			98,
			101,
			142,
			117
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			// The clean context serves prepareExpression only for configuration, executable and
			// error reporting; no stack frame is opened and no parameters are bound here.
			net.sf.saxon.expr.XPathContextMajor xPathContextMajor = context.newCleanContext();
			string stringValue = arguments[0].head().getStringValue();
			net.sf.saxon.om.NodeInfo nodeInfo = default(net.sf.saxon.om.NodeInfo);
			if (arguments.Length > 1)
			{
				nodeInfo = (net.sf.saxon.om.NodeInfo)arguments[1].head();
			}
			com.weldelia.functions.extfn.Evaluate.PreparedExpression preparedExpression = prepareExpression(stringValue, nodeInfo, getStaticBaseUriString(), "saxon:expression", xPathContextMajor);
			return new net.sf.saxon.value.ObjectValue(preparedExpression);
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(15)]
		public ExpressionFn()
			: base()
		{
		}
	}
}
