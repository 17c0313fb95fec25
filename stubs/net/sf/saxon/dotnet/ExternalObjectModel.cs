// Stand-in for the base engine's ExternalObjectModel: the members that the files call or override.
namespace net.sf.saxon.dotnet
{
	public class ExternalObjectModel : java.lang.Object
	{
	}
}
