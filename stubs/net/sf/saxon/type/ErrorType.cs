// Stand-in for the base engine's ErrorType: the type xs:error, that no item and no node matches.
namespace net.sf.saxon.type
{
	public class ErrorType : net.sf.saxon.pattern.NodeTest, net.sf.saxon.type.AtomicType
	{
		private static readonly ErrorType THE_INSTANCE = new ErrorType();

		public static net.sf.saxon.type.ErrorType getInstance()
		{
			return THE_INSTANCE;
		}

		public virtual bool isExternalType() => false;

		public virtual bool isOrdered(bool optimistic) => false;

		public virtual string toExportString() => "xs:error";

		public virtual global::java.lang.Iterable getPlainMemberTypes() => new global::java.util.ArrayList();

		net.sf.saxon.om.Function SchemaComponent.getComponentAsFunction() => null;

		net.sf.saxon.om.Function SimpleType.getComponentAsFunction() => null;

		public virtual int getRedefinitionLevel() => 0;

		public virtual SchemaComponent.ValidationStatus getValidationStatus() => SchemaComponent.ValidationStatus.VALIDATED;

		public virtual bool allowsDerivation(int derivation) => false;

		public virtual net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node) => new net.sf.saxon.om.AtomicArray();

		public virtual void checkTypeDerivationIsOK(SchemaType @base, int block)
		{
		}

		public virtual SchemaType getBaseType() => AnySimpleType.getInstance();

		public virtual int getBlock() => 0;

		public virtual int getDerivationMethod() => SchemaType.DERIVATION_UNION;

		public virtual string getDescription() => "xs:error";

		public virtual string getDisplayName() => "xs:error";

		/// <summary>
		/// Gives -1 here; Saxon returns the fingerprint of xs:error, so lookups by fingerprint
		/// differ.
		/// </summary>
		public virtual int getFingerprint() => -1;

		public virtual string getName() => "error";

		public virtual SchemaType getNearestNamedType() => this;

		public virtual net.sf.saxon.om.StructuredQName getStructuredQName() => net.sf.saxon.om.StandardNames.ERROR_QNAME;

		public virtual string getTargetNamespace() => net.sf.saxon.lib.NamespaceConstant.SCHEMA;

		public virtual bool isAnonymousType() => false;

		public virtual bool isComplexType() => false;

		public virtual bool isIdRefType() => false;

		public virtual bool isIdType() => false;

		public virtual bool isSameType(SchemaType other) => other is ErrorType;

		public virtual bool isSimpleType() => true;

		public virtual SchemaType getBuiltInBaseType() => this;

		public virtual int getFinalProhibitions() => 0;

		public virtual net.sf.saxon.om.AtomicSequence getTypedValue(global::java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver resolver, net.sf.saxon.lib.ConversionRules rules)
		{
			throw new net.sf.saxon.trans.XPathException("No value is valid against xs:error", "FORG0001");
		}

		public virtual ValidationFailure validateContent(global::java.lang.CharSequence value, net.sf.saxon.om.NamespaceResolver nsResolver, net.sf.saxon.lib.ConversionRules rules)
		{
			return new ValidationFailure("No content is valid against xs:error");
		}

		public virtual int getWhitespaceAction() => 0;

		public virtual bool isBuiltInType() => true;

		public virtual bool isListType() => false;

		public virtual bool isNamespaceSensitive() => false;

		public virtual bool isUnionType() => true;
	}
}
