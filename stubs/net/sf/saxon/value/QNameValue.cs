// Stand-in for the base engine's QNameValue: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class QNameValue : net.sf.saxon.value.AtomicValue
	{
		private net.sf.saxon.om.StructuredQName structuredQName;

		public QNameValue()
		{
		}

		public QNameValue(string arg0, string arg1, string arg2)
		{
			this.structuredQName = new net.sf.saxon.om.StructuredQName(arg0, arg1, arg2);
		}

		public QNameValue(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.type.AtomicType atomicType1)
		{
			this.structuredQName = structuredQName0;
		}

		public virtual string getClarkName()
		{
			throw new net.sf.saxon.trans.XPathException("QNameValue.getClarkName is not available in the engine stand-in");
		}

		public virtual string getLocalName()
		{
			throw new net.sf.saxon.trans.XPathException("QNameValue.getLocalName is not available in the engine stand-in");
		}

		public virtual string getNamespaceURI()
		{
			throw new net.sf.saxon.trans.XPathException("QNameValue.getNamespaceURI is not available in the engine stand-in");
		}

		public virtual string getPrefix()
		{
			throw new net.sf.saxon.trans.XPathException("QNameValue.getPrefix is not available in the engine stand-in");
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.QNAME;
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return structuredQName;
		}
	}
}
