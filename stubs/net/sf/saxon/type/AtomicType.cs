// Stand-in for the base engine's AtomicType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface AtomicType : SimpleType, PlainType
	{
		// SchemaType and ItemType both declare it; one member here lets callers holding an AtomicType call it.
		new bool isAtomicType()
		{
			return true;
		}

		new net.sf.saxon.om.Function getComponentAsFunction()
		{
			return ((SchemaComponent)this).getComponentAsFunction();
		}

		// An atomic type's primitive type is atomic.
		new AtomicType getPrimitiveItemType()
		{
			return (AtomicType)((ItemType)this).getPrimitiveItemType();
		}

		net.sf.saxon.om.StructuredQName getTypeName()
		{
			return getStructuredQName();
		}

		StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules rules);

		bool isOrdered(bool optimistic);

		public static class __DefaultMethods
		{
			public static net.sf.saxon.om.Genre getGenre(AtomicType type)
			{
				return net.sf.saxon.om.Genre.ATOMIC;
			}

			public static java.util.Optional explainMismatch(AtomicType type, net.sf.saxon.om.Item item, TypeHierarchy th)
			{
				return java.util.Optional.empty();
			}
		}

		string getAlphaCode();


		bool isExternalType();


		string toExportString();

		void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor schemaComponentVisitor0);

		int getNameCode()
		{
			throw new net.sf.saxon.trans.XPathException("AtomicType.getNameCode is not available in the engine stand-in");
		}

		bool matchesItem(net.sf.saxon.value.AtomicValue atomicValue0, bool arg1, net.sf.saxon.Configuration configuration2)
		{
			return matches(atomicValue0, configuration2.getTypeHierarchy());
		}
	}
}
