// Stand-in for the base engine's Cardinality: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class Cardinality : java.lang.Object
	{
		public static bool allowsMany(int arg0)
		{
			return (arg0 & net.sf.saxon.expr.StaticProperty.ALLOWS_MANY) != 0;
		}

		public static bool allowsZero(object arg0)
		{
			return (global::System.Convert.ToInt32(arg0) & net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO) != 0;
		}

		public static bool expectsMany(net.sf.saxon.expr.Expression expression0)
		{
			throw new net.sf.saxon.trans.XPathException("Cardinality.expectsMany is not available in the engine stand-in");
		}

		public static int fromOccurrenceIndicator(char arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Cardinality.fromOccurrenceIndicator is not available in the engine stand-in");
		}

		public static string getOccurrenceIndicator(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Cardinality.getOccurrenceIndicator is not available in the engine stand-in");
		}

		public static int multiply(int arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Cardinality.multiply is not available in the engine stand-in");
		}

		public static bool subsumes(int arg0, int arg1)
		{
			// Throws here, as do union, sum and multiply, where Saxon combines the cardinality bit
			// flags.
			throw new net.sf.saxon.trans.XPathException("Cardinality.subsumes is not available in the engine stand-in");
		}

		public static int sum(int arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Cardinality.sum is not available in the engine stand-in");
		}

		public static int union(int arg0, int arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Cardinality.union is not available in the engine stand-in");
		}
	}
}
