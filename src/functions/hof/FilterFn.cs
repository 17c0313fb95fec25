using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.hof
{
	/// <summary>
	/// fn:filter: the items of the sequence for which the function returns true.
	/// </summary>
	public class FilterFn : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			Function f = (Function)arguments[1].head();
			SequenceIterator iter = arguments[0].iterate();
			java.util.List result = new java.util.ArrayList();
			Item item;
			while ((item = iter.next()) != null)
			{
				// Only the first item of each result is read as the boolean.
				BooleanValue keep = (BooleanValue)dynamicCall(f, context, new Sequence[] { item }).head();
				if (keep.getBooleanValue())
				{
					result.add(item);
				}
			}
			// Kept items stay in input order. The whole result is built before it is returned.
			return new SequenceExtent(result);
		}
	}
}
