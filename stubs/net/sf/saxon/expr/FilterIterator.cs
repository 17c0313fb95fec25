// Stand-in for the base engine's FilterIterator: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class FilterIterator : java.lang.Object, net.sf.saxon.om.SequenceIterator
	{
		private net.sf.saxon.om.FocusIterator @base;

		private net.sf.saxon.expr.Expression filter;

		private net.sf.saxon.expr.XPathContextMinor filterContext;

		public FilterIterator()
		{
		}

		public FilterIterator(net.sf.saxon.om.FocusIterator focusIterator0, net.sf.saxon.expr.Expression expression1, net.sf.saxon.expr.XPathContextMinor xPathContextMinor2)
		{
			this.@base = focusIterator0;
			this.filter = expression1;
			this.filterContext = xPathContextMinor2;
		}

		public virtual net.sf.saxon.om.Item next()
		{
			// Throws in this stub; the engine returns the next item that passes the filter.
			throw new net.sf.saxon.trans.XPathException("FilterIterator.next is not available in the engine stand-in");
		}

		public virtual void close()
		{
		}

		public virtual int getProperties()
		{
			return 0;
		}

		public static bool testPredicateValue(net.sf.saxon.om.SequenceIterator sequenceIterator0, int arg1, net.sf.saxon.expr.Expression expression2)
		{
			throw new net.sf.saxon.trans.XPathException("FilterIterator.testPredicateValue is not available in the engine stand-in");
		}

		public class NonNumeric : java.lang.Object
		{
		}
	}
}
