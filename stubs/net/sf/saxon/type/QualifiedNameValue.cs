// Stand-in for the base engine's QualifiedNameValue: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class QualifiedNameValue : net.sf.saxon.value.AtomicValue
	{
		public virtual string getNamespaceURI()
		{
			throw new net.sf.saxon.trans.XPathException("QualifiedNameValue.getNamespaceURI is not available in the engine stand-in");
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("QualifiedNameValue.getPrefix is not available in the engine stand-in");
		}
	}
}
