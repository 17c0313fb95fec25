// Stand-in for the base engine's ConfigurationReader: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class ConfigurationReader : java.lang.Object
	{
		public virtual net.sf.saxon.Configuration makeConfiguration(javax.xml.transform.Source source)
		{
			throw new XPathException("ConfigurationReader.makeConfiguration is not available in the engine stand-in");
		}
	}
}
