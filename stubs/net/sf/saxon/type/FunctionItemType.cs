// Stand-in for the base engine's FunctionItemType: the item type of function items (maps and
// arrays included), with their argument and result types.
namespace net.sf.saxon.type
{
	public interface FunctionItemType : net.sf.saxon.type.ItemType
	{
		net.sf.saxon.value.SequenceType[] getArgumentTypes();

		net.sf.saxon.value.SequenceType getResultType();

		int relationship(net.sf.saxon.type.FunctionItemType other, net.sf.saxon.type.TypeHierarchy th);

		bool isMapType()
		{
			return false;
		}

		bool isArrayType()
		{
			return false;
		}
	}
}
