using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:fold-left: applies the function to the accumulated value and each item, from the first
	/// item to the last.
	/// </summary>
	public class FoldLeftFn : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			SequenceIterator iter = arguments[0].iterate();
			Sequence zero = arguments[1].materialize();
			Function f = (Function)arguments[2].head();
			Item item;
			while ((item = iter.next()) != null)
			{
				zero = dynamicCall(f, context, new Sequence[] { zero, item }).materialize();
			}
			return zero;
		}
	}
}
