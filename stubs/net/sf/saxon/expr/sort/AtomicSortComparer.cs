// Stand-in for the base engine's AtomicSortComparer: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class AtomicSortComparer : java.lang.Object
	{
		public AtomicSortComparer()
		{
		}

		/// <summary>
		/// Ignores all three arguments, whereas Saxon keeps the collator and context.
		/// </summary>
		public AtomicSortComparer(net.sf.saxon.lib.StringCollator stringCollator0, int arg1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
		}

		public AtomicSortComparer(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public static net.sf.saxon.expr.sort.AtomicMatchKey COLLATION_KEY_NaN;

		public static void __clinit()
		{
		}

		protected internal virtual int compareNonComparables(net.sf.saxon.value.AtomicValue a, net.sf.saxon.value.AtomicValue b)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicSortComparer.compareNonComparables is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.sort.AtomicComparer makeSortComparer(object arg0, int arg1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			throw new net.sf.saxon.trans.XPathException("AtomicSortComparer.makeSortComparer is not available in the engine stand-in");
		}
	}
}
