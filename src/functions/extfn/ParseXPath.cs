/*
 * Implements the parse-XPath extension function only to reject it: it reads the controller, the
 * configuration and the first argument, then always raises an error saying the function is
 * supported only in Saxon-JS.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;

namespace com.weldelia.functions.extfn
{
	public class ParseXPath : net.sf.saxon.functions.SystemFunction
	{
		[LineNumberTable(36), MethodImpl(MethodImplOptions.NoInlining)]
		public ParseXPath() : base()
		{
		}

		[LineNumberTable(new byte[]
		{
			8, 103, 103, 110
		}), Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			net.sf.saxon.Controller controller = context.getController();
			net.sf.saxon.Configuration configuration = controller.getConfiguration();
			net.sf.saxon.value.AtomicValue atomicValue = (net.sf.saxon.value.AtomicValue)arguments[0].head();
			// The error code SXJS0001 is raised on every call, whatever the argument.
			throw new net.sf.saxon.trans.XPathException("saxon:parse-XPath() is only supported in Saxon-JS", "SXJS0001");
		}
	}
}
