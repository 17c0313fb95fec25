// Stand-in for the base engine's Compilation: the members that the files call or override.
namespace net.sf.saxon.style
{
	/// <summary>
	/// Each member throws, where Saxon returns the compilation's settings or result.
	/// </summary>
	public class Compilation : java.lang.Object
	{
		public static net.sf.saxon.PreparedStylesheet compileSingletonPackage(net.sf.saxon.Configuration configuration0, net.sf.saxon.trans.CompilerInfo compilerInfo1, object arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Compilation.compileSingletonPackage is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.trans.CompilerInfo getCompilerInfo()
		{
			throw new net.sf.saxon.trans.XPathException("Compilation.getCompilerInfo is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("Compilation.getConfiguration is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("Compilation.getPackageData is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.style.PrincipalStylesheetModule getPrincipalStylesheetModule()
		{
			throw new net.sf.saxon.trans.XPathException("Compilation.getPrincipalStylesheetModule is not available in the engine stand-in");
		}
	}
}
