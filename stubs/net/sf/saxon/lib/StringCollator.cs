// Stand-in for the base engine's StringCollator: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface StringCollator
	{
		net.sf.saxon.expr.sort.AtomicMatchKey getCollationKey(global::java.lang.CharSequence charSequence0);

		string getCollationURI();

		int compareStrings(global::java.lang.CharSequence o1, global::java.lang.CharSequence o2);
	}
}
