// Stand-in for the base engine's Type: the members that the files call or override.
namespace net.sf.saxon.type
{
	public class Type : java.lang.Object
	{
		public const int ATTRIBUTE = 2;

		public const int COMMENT = 8;

		public const int DOCUMENT = 9;

		public const int ELEMENT = 1;

		public static object NODE_TYPE;

		public static net.sf.saxon.type.ItemType ITEM_TYPE;

		public const int NAMESPACE = 13;

		public const int NODE = 0;

		public const int PROCESSING_INSTRUCTION = 7;

		public const int TEXT = 3;

		public static string displayTypeName(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Type.displayTypeName is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.ItemType getAnyItemType()
		{
			// Throws in this stub; Saxon returns AnyItemType.getInstance().
			throw new net.sf.saxon.trans.XPathException("Type.getAnyItemType is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.ItemType getBuiltInItemType(string arg0, string arg1)
		{
			throw new net.sf.saxon.trans.XPathException("Type.getBuiltInItemType is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.ItemType getCommonSuperType(net.sf.saxon.type.ItemType itemType0, net.sf.saxon.type.ItemType itemType1, net.sf.saxon.type.TypeHierarchy typeHierarchy2)
		{
			throw new net.sf.saxon.trans.XPathException("Type.getCommonSuperType is not available in the engine stand-in");
		}

		public static net.sf.saxon.type.ItemType getItemType(net.sf.saxon.om.Item item0, net.sf.saxon.type.TypeHierarchy typeHierarchy1)
		{
			// Throws here; Saxon gives the most specific item type of the item.
			throw new net.sf.saxon.trans.XPathException("Type.getItemType is not available in the engine stand-in");
		}

		public static bool isComparable(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isComparable is not available in the engine stand-in");
		}

		public static bool isGenerallyComparable(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isGenerallyComparable is not available in the engine stand-in");
		}

		public static bool isGuaranteedComparable(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isGuaranteedComparable is not available in the engine stand-in");
		}

		public static bool isNodeType(net.sf.saxon.type.ItemType itemType0)
		{
			return itemType0 is net.sf.saxon.pattern.NodeTest;
		}

		public static bool isPossiblyComparable(net.sf.saxon.type.BuiltInAtomicType builtInAtomicType0, net.sf.saxon.type.BuiltInAtomicType builtInAtomicType1, bool arg2)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isPossiblyComparable is not available in the engine stand-in");
		}

		public static bool isPrimitiveAtomicType(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isPrimitiveAtomicType is not available in the engine stand-in");
		}

		public static bool isPrimitiveType(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isPrimitiveType is not available in the engine stand-in");
		}

		public static bool isSubType(net.sf.saxon.type.AtomicType atomicType0, net.sf.saxon.type.ItemType userAtomicType1)
		{
			throw new net.sf.saxon.trans.XPathException("Type.isSubType is not available in the engine stand-in");
		}
	}
}
