// Stand-in for the base engine's AnyItemType: the members that the files call or override.
namespace net.sf.saxon.type
{
	/// <summary>
	/// Every member except the schema visitor throws here, whereas Saxon's item() type answers
	/// them, its matches accepting any item.
	/// </summary>
	public class AnyItemType : java.lang.Object, net.sf.saxon.type.ItemType
	{
		private static readonly AnyItemType theInstance = new AnyItemType();

		public static AnyItemType getInstance()
		{
			return theInstance;
		}

		public virtual string getAlphaCode()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getAlphaCode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.PlainType getAtomizedItemType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getAtomizedItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.Sequence getComponentAsFunction()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getComponentAsFunction is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getPrimitiveItemType is not available in the engine stand-in");
		}

		public virtual int getPrimitiveType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getPrimitiveType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules conversionRules0)
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getStringConverter is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.getUType is not available in the engine stand-in");
		}

		public virtual bool isAtomicType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.isAtomicType is not available in the engine stand-in");
		}

		public virtual bool isPlainType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.isPlainType is not available in the engine stand-in");
		}

		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.matches is not available in the engine stand-in");
		}

		public virtual bool matchesItem(net.sf.saxon.om.Item item0, bool arg1, net.sf.saxon.Configuration configuration2)
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.matchesItem is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType oneOrMore()
		{
			throw new net.sf.saxon.trans.XPathException("AnyItemType.oneOrMore is not available in the engine stand-in");
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor schemaComponentVisitor0)
		{
		}
	}
}
