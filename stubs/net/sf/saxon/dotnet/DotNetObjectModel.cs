// Stand-in for the base engine's DotNetObjectModel: the members that the files call or override.
namespace net.sf.saxon.dotnet
{
	public class DotNetObjectModel : net.sf.saxon.dotnet.ExternalObjectModel
	{
		public virtual object convertXPathValueToObject(net.sf.saxon.om.Sequence sequence0, global::System.Type type1)
		{
			throw new net.sf.saxon.trans.XPathException("DotNetObjectModel.convertXPathValueToObject is not available in the engine stand-in");
		}
	}
}
