// Stand-in for the base engine's CodepointCollator: the codepoint collation, comparing strings by
// their Unicode code points.
namespace net.sf.saxon.expr.sort
{
	public class CodepointCollator : java.lang.Object, net.sf.saxon.lib.StringCollator
	{
		private static readonly CodepointCollator theInstance = new CodepointCollator();

		public virtual net.sf.saxon.expr.sort.AtomicMatchKey getCollationKey(global::java.lang.CharSequence charSequence0)
		{
			throw new net.sf.saxon.trans.XPathException("CodepointCollator.getCollationKey is not available in the engine stand-in");
		}

		public static CodepointCollator getInstance()
		{
			return theInstance;
		}

		public virtual string getCollationURI()
		{
			return net.sf.saxon.lib.NamespaceConstant.CODEPOINT_COLLATION_URI;
		}

		// Ordinal comparison of UTF-16 would put supplementary characters before U+E000..U+FFFF.
		public virtual int compareStrings(global::java.lang.CharSequence o1, global::java.lang.CharSequence o2)
		{
			string a = o1.toString();
			string b = o2.toString();
			int i = 0;
			int j = 0;
			while (i < a.Length && j < b.Length)
			{
				int c = char.ConvertToUtf32(a, i);
				int d = char.ConvertToUtf32(b, j);
				if (c != d)
				{
					return c < d ? -1 : 1;
				}
				i += char.IsSurrogatePair(a, i) ? 2 : 1;
				j += char.IsSurrogatePair(b, j) ? 2 : 1;
			}
			return (a.Length - i).CompareTo(b.Length - j);
		}
	}
}
