// Stand-in for the base engine's SortOne: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public class SortOne : java.lang.Object
	{
		public virtual net.sf.saxon.om.Sequence call(net.sf.saxon.expr.XPathContext context, net.sf.saxon.om.Sequence[] arguments)
		{
			throw new net.sf.saxon.trans.XPathException("SortOne.call is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence doSort(global::java.util.ArrayList arrayList0, net.sf.saxon.lib.StringCollator stringCollator1, net.sf.saxon.expr.XPathContext xPathContext2)
		{
			throw new net.sf.saxon.trans.XPathException("SortOne.doSort is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext getRetainedStaticContext()
		{
			throw new net.sf.saxon.trans.XPathException("SortOne.getRetainedStaticContext is not available in the engine stand-in");
		}

		public virtual string getStaticBaseUriString()
		{
			throw new net.sf.saxon.trans.XPathException("SortOne.getStaticBaseUriString is not available in the engine stand-in");
		}
	}
}
