// Stand-in for the base engine's PackageLibrary: the packages a compiler can use.
namespace net.sf.saxon.trans
{
	public class PackageLibrary : java.lang.Object
	{
		private readonly java.util.ArrayList packages = new java.util.ArrayList();

		public virtual PackageLibrary copy()
		{
			PackageLibrary copy = new PackageLibrary();
			copy.packages.addAll(packages);
			return copy;
		}
	}
}
