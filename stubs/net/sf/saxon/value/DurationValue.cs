// Stand-in for the base engine's DurationValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class DurationValue : net.sf.saxon.value.AtomicValue
	{
		public virtual net.sf.saxon.value.AtomicValue add(net.sf.saxon.value.DurationValue durationValue0)
		{
			throw new net.sf.saxon.trans.XPathException("DurationValue.add is not available in the engine stand-in");
		}
	}
}
