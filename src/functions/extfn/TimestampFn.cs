using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.om;
using net.sf.saxon.value;

namespace com.weldelia.functions.extfn
{
	public class TimestampFn : SystemFunction
	{
		public virtual DateTimeValue call(XPathContext context, Sequence[] arguments)
		{
			// Arguments and context are ignored; each call returns the current date and time.
			return DateTimeValue.now();
		}

		/// <summary>
		/// Forwards to call, passing context and arguments unchanged.
		/// </summary>
		public new virtual net.sf.saxon.om.Sequence __n2a6db8c5ae110059156facf4(XPathContext xpc, Sequence[] sarr) {
			return call(xpc, sarr);
		}
			
	}

}
