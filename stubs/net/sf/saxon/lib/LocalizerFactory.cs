// Stand-in for the base engine's LocalizerFactory: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class LocalizerFactory : java.lang.Object
	{
		public virtual net.sf.saxon.lib.LocalizerFactory copy()
		{
			throw new net.sf.saxon.trans.XPathException("LocalizerFactory.copy is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.lib.Numberer getNumberer(string language, string country)
		{
			throw new net.sf.saxon.trans.XPathException("LocalizerFactory.getNumberer is not available in the engine stand-in");
		}

		private readonly global::java.util.HashMap languageProperties = new global::java.util.HashMap();

		public virtual void setLanguageProperties(string lang, global::java.util.Properties properties)
		{
			languageProperties.put(lang, properties);
		}
	}
}
