using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:fold-right: applies the function to each item and the accumulated value, from the last
	/// item to the first.
	/// </summary>
	public class FoldRightFn : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			GroundedValue input = arguments[0].materialize();
			Sequence zero = arguments[1].materialize();
			Function f = (Function)arguments[2].head();
			for (int i = input.getLength() - 1; i >= 0; i--)
			{
				zero = dynamicCall(f, context, new Sequence[] { input.itemAt(i), zero }).materialize();
			}
			return zero;
		}
	}
}
