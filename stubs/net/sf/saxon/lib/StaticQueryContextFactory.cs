// Stand-in for the base engine's StaticQueryContextFactory: the members that the files call or override.
namespace net.sf.saxon.lib
{
	public class StaticQueryContextFactory : java.lang.Object
	{
		public virtual net.sf.saxon.query.StaticQueryContext newStaticQueryContext(net.sf.saxon.Configuration config, bool copyFromDefault)
		{
			throw new net.sf.saxon.trans.XPathException("StaticQueryContextFactory.newStaticQueryContext is not available in the engine stand-in");
		}
	}
}
