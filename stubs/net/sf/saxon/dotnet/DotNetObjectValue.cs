// Stand-in for the base engine's DotNetObjectValue: the members that the files call or override.
namespace net.sf.saxon.dotnet
{
	public class DotNetObjectValue : java.lang.Object
	{
		public virtual object getObject()
		{
			throw new net.sf.saxon.trans.XPathException("DotNetObjectValue.getObject is not available in the engine stand-in");
		}
	}
}
