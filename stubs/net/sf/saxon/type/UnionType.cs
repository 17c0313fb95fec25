// Stand-in for the base engine's UnionType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface UnionType : SimpleType, ItemType
	{
		net.sf.saxon.value.SequenceType getResultTypeOfCast();


		java.util.Set getPlainMemberTypes();
	}
}
