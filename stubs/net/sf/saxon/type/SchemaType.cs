// Stand-in for the base engine's SchemaType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface SchemaType : SchemaComponent
	{
		public const int DERIVATION_RESTRICTION = 1;

		string getName();

		string getTargetNamespace();

		int getFingerprint();

		string getDisplayName();

		net.sf.saxon.om.StructuredQName getStructuredQName();

		string getDescription();

		bool isSimpleType();

		bool isComplexType();

		bool isAtomicType();

		bool isAnonymousType();

		bool isIdType();

		bool isIdRefType();

		bool isSameType(SchemaType other);

		SchemaType getBaseType();

		int getDerivationMethod();

		int getBlock();

		bool allowsDerivation(int derivation);

		void checkTypeDerivationIsOK(SchemaType @base, int block);

		net.sf.saxon.om.AtomicSequence atomize(net.sf.saxon.om.NodeInfo node);

		SchemaType getNearestNamedType();

		public static class __DefaultMethods
		{
			// The nearest type up the base chain that has a name.
			public static SchemaType getNearestNamedType(SchemaType type)
			{
				SchemaType t = type;
				while (t != null && t.isAnonymousType())
				{
					t = t.getBaseType();
				}
				return t;
			}
		}

		public const int DERIVATION_EXTENSION = 2;

		public const int DERIVATION_LIST = 8;

		public const int DERIVATION_UNION = 4;

		bool isExternalType();

		public static net.sf.saxon.type.SchemaType makeUserDefinedComplexType(net.sf.saxon.expr.parser.Location userDefinedType0)
		{
			throw new net.sf.saxon.trans.XPathException("SchemaType.makeUserDefinedComplexType is not available in the engine stand-in");
		}

		// Lets callers holding a SchemaType compare it as Java does.
		bool equals(net.sf.saxon.type.SchemaType schemaType0)
		{
			return global::System.Object.Equals(this, schemaType0);
		}

		int getNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("SchemaType.getNameCode is not available in the engine stand-in");
		}

		bool isNamespaceSensitive()
		{
			throw new net.sf.saxon.trans.XPathException("SchemaType.isNamespaceSensitive is not available in the engine stand-in");
		}
	}
}
