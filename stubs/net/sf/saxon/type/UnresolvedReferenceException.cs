// Stand-in for the base engine's UnresolvedReferenceException: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class UnresolvedReferenceException : net.sf.saxon.trans.XPathException
	{
		public UnresolvedReferenceException()
		{
		}

		public UnresolvedReferenceException(object arg0) : base(arg0 as string ?? (arg0 as global::System.Exception)?.Message, arg0 as global::System.Exception)
		{
		}
	}
}
