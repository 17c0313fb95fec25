// Stand-in for the base engine's GenericAtomicComparer: compares two atomic values, numbers by
// value, strings through its collator, booleans false before true; other pairs are not comparable.
namespace net.sf.saxon.expr.sort
{
	public class GenericAtomicComparer : net.sf.saxon.expr.sort.AtomicComparer
	{
		private readonly net.sf.saxon.lib.StringCollator collator;

		public GenericAtomicComparer()
		{
		}

		public GenericAtomicComparer(net.sf.saxon.lib.StringCollator stringCollator0, object arg1)
		{
			collator = stringCollator0 ?? CodepointCollator.getInstance();
		}

		public static net.sf.saxon.expr.sort.GenericAtomicComparer makeAtomicComparer(object arg0, object arg1, net.sf.saxon.lib.StringCollator stringCollator2, net.sf.saxon.expr.XPathContext xPathContext3)
		{
			throw new net.sf.saxon.trans.XPathException("GenericAtomicComparer.makeAtomicComparer is not available in the engine stand-in");
		}

		public override net.sf.saxon.lib.StringCollator getCollator()
		{
			return collator;
		}

		public override int compareAtomicValues(net.sf.saxon.value.AtomicValue atomicValue0, net.sf.saxon.value.AtomicValue atomicValue1)
		{
			net.sf.saxon.value.AtomicValue a = atomicValue0;
			net.sf.saxon.value.AtomicValue b = atomicValue1;
			if (a is net.sf.saxon.value.NumericValue && b is net.sf.saxon.value.NumericValue)
			{
				if (a is net.sf.saxon.value.DoubleValue || a is net.sf.saxon.value.FloatValue || b is net.sf.saxon.value.DoubleValue || b is net.sf.saxon.value.FloatValue)
				{
					return ((net.sf.saxon.value.NumericValue)a).getDoubleValue().CompareTo(((net.sf.saxon.value.NumericValue)b).getDoubleValue());
				}
				return ((net.sf.saxon.value.NumericValue)a).getDecimalValue().compareTo(((net.sf.saxon.value.NumericValue)b).getDecimalValue());
			}
			if (isText(a) && isText(b))
			{
				return collator.compareStrings(a.getStringValueCS(), b.getStringValueCS());
			}
			if (a is net.sf.saxon.value.BooleanValue && b is net.sf.saxon.value.BooleanValue)
			{
				return ((net.sf.saxon.value.BooleanValue)a).getBooleanValue().CompareTo(((net.sf.saxon.value.BooleanValue)b).getBooleanValue());
			}
			// Dates, times, durations and other types end here, while Saxon's comparer orders
			// comparable pairs of them.
			throw new global::java.lang.ClassCastException("Cannot compare " + a.GetType().Name + " with " + b.GetType().Name);
		}

		private static bool isText(net.sf.saxon.value.AtomicValue v)
		{
			return v is net.sf.saxon.value.StringValue || v is net.sf.saxon.value.UntypedAtomicValue || v is net.sf.saxon.value.AnyURIValue;
		}
	}
}
