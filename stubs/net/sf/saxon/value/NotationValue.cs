// Stand-in for the base engine's NotationValue: an xs:NOTATION value, held as its qualified name.
namespace net.sf.saxon.value
{
	public class NotationValue : net.sf.saxon.value.AtomicValue
	{
		private readonly net.sf.saxon.om.StructuredQName qName;

		public NotationValue(string prefix, string uri, string localName)
		{
			qName = new net.sf.saxon.om.StructuredQName(prefix, uri, localName);
		}

		public override net.sf.saxon.type.BuiltInAtomicType getPrimitiveType()
		{
			return net.sf.saxon.type.BuiltInAtomicType.NOTATION;
		}

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName()
		{
			return qName;
		}
	}
}
