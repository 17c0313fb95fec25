// Stand-in for the base engine's TypeHierarchy: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class TypeHierarchy : java.lang.Object
	{
		protected internal net.sf.saxon.Configuration config;

		public TypeHierarchy(net.sf.saxon.Configuration config)
		{
			this.config = config;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return config;
		}

		public virtual int relationship(ItemType t1, ItemType t2)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.relationship is not available in the engine stand-in");
		}

		protected internal virtual int computeContentRelationship(ItemType t1, ItemType t2, java.util.Optional on1, java.util.Optional on2)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.computeContentRelationship is not available in the engine stand-in");
		}

		public virtual ItemType getGenericFunctionItemType()
		{
			return AnyItemType.getInstance();
		}

		public const int DISJOINT = 1;

		public const int OVERLAPS = 2;

		public const int SAME_TYPE = 3;

		public const int SUBSUMED_BY = 4;

		public const int SUBSUMES = 5;

		public virtual net.sf.saxon.om.Sequence applyFunctionConversionRules(net.sf.saxon.om.Sequence sequence0, net.sf.saxon.value.SequenceType sequenceType1, object arg2, object arg3)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.applyFunctionConversionRules is not available in the engine stand-in");
		}

		public virtual bool isIdCode(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.isIdCode is not available in the engine stand-in");
		}

		public virtual bool isIdrefsCode(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.isIdrefsCode is not available in the engine stand-in");
		}

		// A type is a subtype of itself and of each schema type that it derives from.
		public virtual bool isSubType(net.sf.saxon.type.ItemType itemType0, object arg1)
		{
			// Only identity and the base-type chain count here; Saxon uses relationship(), so
			// element() is under node() there, not here.
			if (itemType0 == arg1)
			{
				return true;
			}
			for (SchemaType t = itemType0 as SchemaType; t != null; t = t.getBaseType())
			{
				if (t == arg1)
				{
					return true;
				}
			}
			return false;
		}

		public virtual int relationship(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.relationship is not available in the engine stand-in");
		}

		public virtual int schemaTypeRelationship(net.sf.saxon.type.SchemaType schemaType0, net.sf.saxon.type.SchemaType schemaType1)
		{
			throw new net.sf.saxon.trans.XPathException("TypeHierarchy.schemaTypeRelationship is not available in the engine stand-in");
		}
	}
}
