// Stand-in for the base engine's SchemaURIResolver: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public interface SchemaURIResolver
	{
		global::javax.xml.transform.Source[] resolve(string arg0, string arg1, string[] strings2);

		void setConfiguration(net.sf.saxon.Configuration config);
	}
}
