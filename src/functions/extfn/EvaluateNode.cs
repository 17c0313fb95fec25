/*
 * Evaluates an XPath expression held as the text of a node. That node serves three purposes: its
 * string value is the expression, its namespaces and base URI form the static context, and it
 * becomes the context item. No $p parameters are bound.
 */
namespace com.weldelia.functions.extfn
{
	public class EvaluateNode : com.weldelia.functions.extfn.Evaluate
	{
		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.LineNumberTable(15)]
		public EvaluateNode()
			: base()
		{
		}

		[System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
		[IKVM.Attributes.Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		[IKVM.Attributes.Signature("(Lnet/sf/saxon/expr/XPathContext;[Lnet/sf/saxon/om/Sequence;)Lnet/sf/saxon/om/Sequence<*>;")]
		[IKVM.Attributes.LineNumberTable(new byte[]
		{
			3,
			103,
			110,
			98,
			50,
			166,
			103,
			108,
			103,
			103
		})]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			net.sf.saxon.expr.XPathContextMajor xPathContextMajor = context.newCleanContext();
			// The first item of the first argument must be a node; any other item fails at this
			// cast.
			net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)arguments[0].head();
			com.weldelia.functions.extfn.Evaluate.PreparedExpression preparedExpression = prepareExpression(nodeInfo.getStringValue(), nodeInfo, nodeInfo.getBaseURI(), "saxon:evaluate-node", xPathContextMajor);
			xPathContextMajor.setOrigin(preparedExpression);
			xPathContextMajor.openStackFrame(preparedExpression.stackFrameMap);
			// An iterator over just this node makes it the context item for evaluation.
			xPathContextMajor.setCurrentIterator(new net.sf.saxon.tree.iter.ManualIterator(nodeInfo));
			return net.sf.saxon.om.SequenceTool.toLazySequence(preparedExpression.expression.iterate(xPathContextMajor));
		}
	}
}
