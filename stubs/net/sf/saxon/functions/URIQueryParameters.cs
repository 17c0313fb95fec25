// Stand-in for the base engine's URIQueryParameters: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class URIQueryParameters : java.lang.Object
	{
		/// <summary>
		/// Each getter here throws, unlike Saxon, where it returns the option given in the query or
		/// null.
		/// </summary>
		public virtual global::java.io.FilenameFilter getFilenameFilter()
		{
			throw new net.sf.saxon.trans.XPathException("URIQueryParameters.getFilenameFilter is not available in the engine stand-in");
		}

		public virtual global::java.lang.Number getOnError()
		{
			throw new net.sf.saxon.trans.XPathException("URIQueryParameters.getOnError is not available in the engine stand-in");
		}

		public virtual global::java.lang.Boolean getRecurse()
		{
			throw new net.sf.saxon.trans.XPathException("URIQueryParameters.getRecurse is not available in the engine stand-in");
		}

		public static global::java.io.FilenameFilter makeGlobFilter(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("URIQueryParameters.makeGlobFilter is not available in the engine stand-in");
		}

		public class RegexFilter : java.lang.Object
		{
			public virtual bool matches(string arg0)
			{
				throw new net.sf.saxon.trans.XPathException("RegexFilter.matches is not available in the engine stand-in");
			}
		}
	}
}
