// Stand-in for the base engine's UnfailingErrorListener: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface UnfailingErrorListener : javax.xml.transform.ErrorListener
	{
		void error(global::javax.xml.transform.TransformerException xPathException0);

		void warning(global::javax.xml.transform.TransformerException schemaException0);

		void fatalError(global::javax.xml.transform.TransformerException xPathException0);
	}
}
