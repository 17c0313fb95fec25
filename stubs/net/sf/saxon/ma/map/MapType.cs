// Stand-in for the base engine's MapType: the type map(K, V) of maps with keys of type K and
// values of type V.
namespace net.sf.saxon.ma.map
{
	public class MapType : net.sf.saxon.type.AnyFunctionType
	{
		private readonly net.sf.saxon.type.AtomicType keyType;

		private readonly net.sf.saxon.value.SequenceType valueType;

		public MapType()
		{
		}

		public MapType(object keyType, object valueType)
		{
			this.keyType = keyType as net.sf.saxon.type.AtomicType;
			this.valueType = valueType as net.sf.saxon.value.SequenceType;
		}

		public static net.sf.saxon.type.ItemType ANY_MAP_TYPE = new MapType(net.sf.saxon.type.BuiltInAtomicType.ANY_ATOMIC, net.sf.saxon.value.SequenceType.ANY_SEQUENCE);

		public static net.sf.saxon.value.SequenceType SEQUENCE_OF_MAPS;

		public virtual net.sf.saxon.type.AtomicType getKeyType()
		{
			return keyType;
		}

		public virtual net.sf.saxon.value.SequenceType getValueType()
		{
			return valueType;
		}

		public override bool isMapType()
		{
			return true;
		}

		public override bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			return item is net.sf.saxon.ma.map.MapItem;
		}

		public override bool matchesItem(net.sf.saxon.om.Item item, bool allowURIPromotion, net.sf.saxon.Configuration config)
		{
			return item is net.sf.saxon.ma.map.MapItem;
		}

		public override string toString()
		{
			return "map(*)";
		}
	}
}
