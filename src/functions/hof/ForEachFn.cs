using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:for-each: the concatenated results of applying the function to each item.
	/// </summary>
	public class ForEachFn : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Function f = (Function)arguments[1].head();
			SequenceIterator iter = arguments[0].iterate();
			java.util.List result = new java.util.ArrayList();
			Item item;
			while ((item = iter.next()) != null)
			{
				// Every item of each result is appended, so an empty result drops that input item,
				// and results stay in input order.
				SequenceIterator mapped = dynamicCall(f, context, new Sequence[] { item }).iterate();
				Item r;
				while ((r = mapped.next()) != null)
				{
					result.add(r);
				}
			}
			return new SequenceExtent(result);
		}
	}
}
