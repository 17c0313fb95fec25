// Stand-in for the base engine's IPackageLoader: the members that the files call or override.
namespace net.sf.saxon.trans.packages
{
	public class IPackageLoader : java.lang.Object
	{
	}
}
