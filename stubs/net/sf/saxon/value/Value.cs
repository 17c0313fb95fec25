// Stand-in for the base engine's Value: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class Value : java.lang.Object
	{
		public static net.sf.saxon.om.SequenceIterator asIterator(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Value.asIterator is not available in the engine stand-in");
		}

		public static object asValue(object valueRepresentation0)
		{
			throw new net.sf.saxon.trans.XPathException("Value.asValue is not available in the engine stand-in");
		}
	}
}
