// Stand-in for the base engine's Logger: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class Logger : java.lang.Object
	{
		public virtual global::javax.xml.transform.Result asStreamResult()
		{
			throw new net.sf.saxon.trans.XPathException("Logger.asStreamResult is not available in the engine stand-in");
		}

		public virtual void info(string arg0)
		{
		}

		public virtual void warning(object arg0)
		{
		}
	}
}
