// Stand-in for the base engine's ArrayItemType: the type array(M) of arrays with members of type M.
namespace net.sf.saxon.ma.arrays
{
	public class ArrayItemType : net.sf.saxon.type.AnyFunctionType
	{
		private readonly net.sf.saxon.value.SequenceType memberType;

		public ArrayItemType(net.sf.saxon.value.SequenceType memberType)
		{
			this.memberType = memberType;
		}

		public static readonly ArrayItemType ANY_ARRAY_TYPE = new ArrayItemType(net.sf.saxon.value.SequenceType.ANY_SEQUENCE);

		public virtual net.sf.saxon.value.SequenceType getMemberType()
		{
			return memberType;
		}

		public override bool isArrayType()
		{
			return true;
		}

		public override bool matches(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			return item is net.sf.saxon.ma.arrays.ArrayItem;
		}

		public override bool matchesItem(net.sf.saxon.om.Item item, bool allowURIPromotion, net.sf.saxon.Configuration config)
		{
			return item is net.sf.saxon.ma.arrays.ArrayItem;
		}

		public override string toString()
		{
			return "array(*)";
		}
	}
}
