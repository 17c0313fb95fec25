// Stand-in for the base engine's AnyType: the members that the files call or override.
namespace net.sf.saxon.type
{
	// xs:anyType, the root of the type hierarchy: one instance, a complex type with mixed content
	// that allows any attributes and elements; its nodes atomize to untypedAtomic.
	public class AnyType : java.lang.Object, ComplexType
	{
		public static net.sf.saxon.type.SchemaType Instance = new AnyType();

		public static net.sf.saxon.type.SchemaType getInstance()
		{
			return Instance;
		}

		public virtual string getName() { return "anyType"; }
		public virtual string getTargetNamespace() { return "http://www.w3.org/2001/XMLSchema"; }
		public virtual int getFingerprint() { return net.sf.saxon.om.StandardNames.XS_ANY_TYPE; }
		public virtual string getDisplayName() { return "xs:anyType"; }
		public virtual net.sf.saxon.om.StructuredQName getStructuredQName() { return new net.sf.saxon.om.StructuredQName("xs", getTargetNamespace(), getName()); }
		public virtual string getDescription() { return getDisplayName(); }
		public virtual bool isSimpleType() { return false; }
		public virtual bool isComplexType() { return true; }
		public virtual bool isAtomicType() { return false; }
		public virtual bool isAnonymousType() { return false; }
		public virtual bool isIdType() { return false; }
		public virtual bool isIdRefType() { return false; }
		public virtual bool isSameType(SchemaType other) { return other is AnyType; }
		public virtual SchemaType getBaseType() { return null; }
		public virtual int getDerivationMethod() { return 0; }
		public virtual int getBlock() { return 0; }
		public virtual bool allowsDerivation(int derivation) { return true; }
		public virtual void checkTypeDerivationIsOK(SchemaType @base, int block) { }
		public virtual net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node) { return new net.sf.saxon.value.UntypedAtomicValue(node.getStringValueCS()); }
		public virtual SchemaType getNearestNamedType() { return this; }
		public virtual bool isExternalType() { return false; }
		public virtual SchemaComponent.ValidationStatus getValidationStatus() { return SchemaComponent.ValidationStatus.VALIDATED; }
		public virtual int getRedefinitionLevel() { return 0; }
		public virtual net.sf.saxon.om.Function getComponentAsFunction() { return null; }
		// variety 3: mixed content
		public virtual int getVariety() { return 3; }
		public virtual bool isAbstract() { return false; }
		public virtual bool isSimpleContent() { return false; }
		public virtual bool isMixedContent() { return true; }
		public virtual bool isEmptyContent() { return false; }
		public virtual bool isAllContent() { return false; }
		public virtual bool isEmptiable() { return true; }
		public virtual SimpleType getSimpleContentType() { return null; }
		public virtual int getFinalProhibitions() { return 0; }
		// any element may occur any number of times
		public virtual int getDescendantElementCardinality(int elementFingerprint) { return net.sf.saxon.expr.StaticProperty.ALLOWS_ZERO_OR_MORE; }
		public virtual void gatherAllPermittedDescendants(net.sf.saxon.z.IntHashSet descendants) { descendants.add(-1); }
	}
}
