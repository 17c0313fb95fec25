// Stand-in for the base engine's XsltCompiler: the members that the files call or override.
namespace net.sf.saxon.s9api
{
	public class XsltCompiler : java.lang.Object
	{
		public virtual XsltExecutable compile(global::javax.xml.transform.Source source0)
		{
			throw new net.sf.saxon.trans.XPathException("XsltCompiler.compile is not available in the engine stand-in");
		}

		private net.sf.saxon.trans.PackageLibrary packageLibrary = new net.sf.saxon.trans.PackageLibrary();

		public virtual net.sf.saxon.trans.PackageLibrary getPackageLibrary()
		{
			return packageLibrary;
		}

		public virtual void setPackageLibrary(net.sf.saxon.trans.PackageLibrary library)
		{
			packageLibrary = library;
		}

		public virtual void newPackageLibrary()
		{
		}

		private bool generateByteCode;

		public virtual void setGenerateByteCode(bool arg0)
		{
			this.generateByteCode = arg0;
		}

		private global::javax.xml.transform.URIResolver uRIResolver;

		public virtual void setURIResolver(global::javax.xml.transform.URIResolver resolver0)
		{
			this.uRIResolver = resolver0;
		}
	}
}
