// Stand-in for the base engine's AnySimpleType: the members that the files call or override.
namespace net.sf.saxon.type
{
	// xs:anySimpleType, the base of all simple types: one instance, derived by restriction from
	// xs:anyType; any string is valid and is kept as untypedAtomic.
	public class AnySimpleType : java.lang.Object, SimpleType
	{
		private static readonly AnySimpleType Instance = new AnySimpleType();

		public static net.sf.saxon.type.SimpleType getInstance()
		{
			return Instance;
		}

		public virtual string getName() { return "anySimpleType"; }
		public virtual string getTargetNamespace() { return "http://www.w3.org/2001/XMLSchema"; }
		public virtual int getFingerprint() { return net.sf.saxon.om.StandardNames.getFingerprint(getTargetNamespace(), getName()); }
		public virtual string getDisplayName() { return "xs:anySimpleType"; }
		public virtual net.sf.saxon.om.StructuredQName getStructuredQName() { return new net.sf.saxon.om.StructuredQName("xs", getTargetNamespace(), getName()); }
		public virtual string getDescription() { return getDisplayName(); }
		public virtual bool isSimpleType() { return true; }
		public virtual bool isComplexType() { return false; }
		public virtual bool isAtomicType() { return false; }
		public virtual bool isAnonymousType() { return false; }
		public virtual bool isIdType() { return false; }
		public virtual bool isIdRefType() { return false; }
		public virtual bool isSameType(SchemaType other) { return other is AnySimpleType; }
		public virtual SchemaType getBaseType() { return AnyType.getInstance(); }
		public virtual int getDerivationMethod() { return SchemaType.DERIVATION_RESTRICTION; }
		public virtual int getBlock() { return 0; }
		public virtual bool allowsDerivation(int derivation) { return true; }
		public virtual void checkTypeDerivationIsOK(SchemaType @base, int block) { }
		public virtual net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node) { return new net.sf.saxon.value.UntypedAtomicValue(node.getStringValueCS()); }
		public virtual SchemaType getNearestNamedType() { return this; }
		public virtual bool isExternalType() { return false; }
		public virtual SchemaComponent.ValidationStatus getValidationStatus() { return SchemaComponent.ValidationStatus.VALIDATED; }
		public virtual int getRedefinitionLevel() { return 0; }
		public virtual net.sf.saxon.om.Function getComponentAsFunction() { return null; }
		public virtual bool isListType() { return false; }
		public virtual bool isUnionType() { return false; }
		public virtual bool isBuiltInType() { return true; }
		public virtual bool isNamespaceSensitive() { return false; }
		public virtual SchemaType getBuiltInBaseType() { return this; }
		public virtual int getWhitespaceAction() { return net.sf.saxon.value.Whitespace.PRESERVE; }
		public virtual net.sf.saxon.om.AtomicSequence getTypedValue(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules) { return new net.sf.saxon.value.UntypedAtomicValue(value); }
		public virtual ValidationFailure validateContent(java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules) { return null; }
		public virtual int getFinalProhibitions() { return 0; }
	}
}
