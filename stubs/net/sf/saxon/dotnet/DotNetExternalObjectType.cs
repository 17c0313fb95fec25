// Stand-in for the base engine's DotNetExternalObjectType: the members that the files call or override.
namespace net.sf.saxon.dotnet
{
	public class DotNetExternalObjectType : net.sf.saxon.type.AnyExternalObjectType
	{
		public DotNetExternalObjectType()
		{
		}

		public DotNetExternalObjectType(global::System.Type type0, net.sf.saxon.Configuration configuration1)
		{
		}
	}
}
