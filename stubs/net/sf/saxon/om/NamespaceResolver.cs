// Stand-in for the base engine's NamespaceResolver: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface NamespaceResolver
	{
		string getURIForPrefix(string arg0, bool arg1);

		global::java.util.Iterator iteratePrefixes();
	}
}
