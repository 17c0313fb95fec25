// Stand-in for the base engine's ConversionResult: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface ConversionResult
	{
		net.sf.saxon.value.AtomicValue asAtomic();

		net.sf.saxon.expr.sort.AtomicMatchKey getXPathComparable(bool arg0, net.sf.saxon.lib.StringCollator stringCollator1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("ConversionResult.getXPathComparable is not available in the engine stand-in");
		}
	}
}
