// Stand-in for the base engine's Untyped: the members that the files call or override.
namespace net.sf.saxon.type
{
	// xs:untyped, the type of an element that was not validated: one instance, derived by
	// restriction from xs:anyType, whose nodes atomize to untypedAtomic.
	public class Untyped : java.lang.Object, SchemaType
	{
		public static net.sf.saxon.type.SchemaType Instance = new Untyped();

		public static net.sf.saxon.type.SchemaType getInstance()
		{
			return Instance;
		}

		public virtual string getName() { return "untyped"; }
		public virtual string getTargetNamespace() { return "http://www.w3.org/2001/XMLSchema"; }
		public virtual int getFingerprint() { return net.sf.saxon.om.StandardNames.XS_UNTYPED; }
		public virtual string getDisplayName() { return "xs:untyped"; }
		public virtual net.sf.saxon.om.StructuredQName getStructuredQName() { return new net.sf.saxon.om.StructuredQName("xs", getTargetNamespace(), getName()); }
		public virtual string getDescription() { return getDisplayName(); }
		public virtual bool isSimpleType() { return false; }
		public virtual bool isComplexType() { return true; }
		public virtual bool isAtomicType() { return false; }
		public virtual bool isAnonymousType() { return false; }
		public virtual bool isIdType() { return false; }
		public virtual bool isIdRefType() { return false; }
		public virtual bool isSameType(SchemaType other) { return other is Untyped; }
		public virtual SchemaType getBaseType() { return AnyType.getInstance(); }
		public virtual int getDerivationMethod() { return SchemaType.DERIVATION_RESTRICTION; }
		public virtual int getBlock() { return 0; }
		public virtual bool allowsDerivation(int derivation) { return true; }
		/// <summary>
		/// Accepts any base here, unlike Saxon, which throws unless the base is xs:untyped or
		/// xs:anyType.
		/// </summary>
		public virtual void checkTypeDerivationIsOK(SchemaType @base, int block) { }
		public virtual net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node) { return new net.sf.saxon.value.UntypedAtomicValue(node.getStringValueCS()); }
		public virtual SchemaType getNearestNamedType() { return this; }
		public virtual bool isExternalType() { return false; }
		public virtual SchemaComponent.ValidationStatus getValidationStatus() { return SchemaComponent.ValidationStatus.VALIDATED; }
		public virtual int getRedefinitionLevel() { return 0; }
		public virtual net.sf.saxon.om.Function getComponentAsFunction() { return null; }
	}
}
