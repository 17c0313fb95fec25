// Stand-in for the base engine's SimpleCollation: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SimpleCollation : java.lang.Object, net.sf.saxon.lib.StringCollator
	{
		private string uri;

		public virtual global::net.sf.saxon.expr.sort.AtomicMatchKey getCollationKey(global::java.lang.CharSequence s)
		{
			throw new net.sf.saxon.trans.XPathException("SimpleCollation.getCollationKey is not available in the engine stand-in");
		}

		public virtual global::net.sf.saxon.lib.SubstringMatcher getSubstringMatcher()
		{
			throw new net.sf.saxon.trans.XPathException("SimpleCollation.getSubstringMatcher is not available in the engine stand-in");
		}

		public virtual string getCollationURI()
		{
			return uri;
		}

		public SimpleCollation()
		{
		}

		private global::java.util.Comparator comparator;

		public SimpleCollation(global::java.text.Collator uCACollator0)
		{
			comparator = uCACollator0;
		}

		public SimpleCollation(string arg0, object arg1)
		{
			uri = arg0;
			comparator = arg1 as global::java.util.Comparator;
		}

		public virtual int compareStrings(global::java.lang.CharSequence o1, global::java.lang.CharSequence o2)
		{
			return comparator.compare(o1.toString(), o2.toString());
		}

		public virtual global::java.util.Comparator getComparator()
		{
			return comparator;
		}
	}
}
