// Stand-in for the base engine's AtomicSequence: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface AtomicSequence : net.sf.saxon.om.GroundedValue
	{
		global::java.lang.CharSequence getCanonicalLexicalRepresentation();

		int getLength();

		global::java.lang.Comparable getSchemaComparable();

		string getStringValue();

		object getStringValueCS();

		net.sf.saxon.value.AtomicValue head();

		net.sf.saxon.om.SequenceIterator iterate();
	}
}
