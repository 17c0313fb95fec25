// Stand-in for the base engine's AnyExternalObjectType: the type of every item that wraps an
// object of the host language.
namespace net.sf.saxon.type
{
	public class AnyExternalObjectType : java.lang.Object, net.sf.saxon.type.ItemType
	{
		public static readonly AnyExternalObjectType THE_INSTANCE = new AnyExternalObjectType();

		public virtual bool isAtomicType()
		{
			return false;
		}

		public virtual bool isPlainType()
		{
			return false;
		}

		public virtual int getPrimitiveType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyExternalObjectType.getPrimitiveType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.type.ItemType getPrimitiveItemType()
		{
			return this;
		}

		public virtual net.sf.saxon.type.PlainType getAtomizedItemType()
		{
			return (net.sf.saxon.type.PlainType)net.sf.saxon.type.BuiltInAtomicType.STRING;
		}

		public virtual net.sf.saxon.type.UType getUType()
		{
			throw new net.sf.saxon.trans.XPathException("AnyExternalObjectType.getUType is not available in the engine stand-in");
		}

		public virtual bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			return item is net.sf.saxon.value.ExternalObject;
		}

		public virtual bool matchesItem(net.sf.saxon.om.Item item, bool allowURIPromotion, net.sf.saxon.Configuration config)
		{
			return item is net.sf.saxon.value.ExternalObject;
		}

		public virtual string getAlphaCode()
		{
			return "X";
		}

		public virtual net.sf.saxon.type.StringConverter getStringConverter(net.sf.saxon.lib.ConversionRules rules)
		{
			return null;
		}

		public virtual net.sf.saxon.value.SequenceType oneOrMore()
		{
			return net.sf.saxon.value.SequenceType.makeSequenceType(this, net.sf.saxon.expr.StaticProperty.ALLOWS_ONE_OR_MORE);
		}

		public virtual void visitNamedSchemaComponents(net.sf.saxon.type.SchemaComponentVisitor visitor)
		{
		}

		public virtual net.sf.saxon.om.Sequence getComponentAsFunction()
		{
			return null;
		}
	}
}
