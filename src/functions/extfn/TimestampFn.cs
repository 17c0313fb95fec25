/*
 * Exposes a Saxon extension function that ignores its arguments and context, returning
 * DateTimeValue.now().
 */
using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class TimestampFn : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			return DateTimeValue.now();
		}
			
	}

}
