// Stand-in for the base engine's SimpleCollation: the members that the files call or override.
namespace net.sf.saxon.expr.sort
{
	public class SimpleCollation : java.lang.Object, net.sf.saxon.lib.StringCollator
	{
		private string uri;

		public virtual global::net.sf.saxon.expr.sort.AtomicMatchKey getCollationKey(global::java.lang.CharSequence s)
		{
			return null;
		}

		public virtual global::net.sf.saxon.lib.SubstringMatcher getSubstringMatcher()
		{
			return null;
		}

		public virtual string getCollationURI()
		{
			return uri;
		}

		public SimpleCollation()
		{
		}

		public SimpleCollation(global::java.text.Collator uCACollator0)
		{
		}

		public SimpleCollation(string arg0, object arg1)
		{
			uri = arg0;
		}

		public virtual global::java.util.Comparator getComparator()
		{
			throw new net.sf.saxon.trans.XPathException("SimpleCollation.getComparator is not available in the engine stand-in");
		}
	}
}
