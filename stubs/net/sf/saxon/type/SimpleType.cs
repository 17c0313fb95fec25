// Stand-in for the base engine's SimpleType: the members that the files call or override.
namespace net.sf.saxon.type
{
	// Not an ItemType: list types and the layer's abstract simple type have no item-type
	// members; atomic and union types add ItemType themselves.
	public interface SimpleType : SchemaType
	{
		// Declared again here, as both bases declare them, so that calls on a simple type are not
		// ambiguous.
		new bool isAtomicType();

		new net.sf.saxon.om.Function getComponentAsFunction();

		bool isListType();

		bool isUnionType();

		bool isBuiltInType();

		bool isNamespaceSensitive();

		SchemaType getBuiltInBaseType();

		int getWhitespaceAction();

		net.sf.saxon.om.AtomicSequence getTypedValue(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules);

		ValidationFailure validateContent(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules);

		int getFinalProhibitions();

		bool isExternalType();
	}
}
