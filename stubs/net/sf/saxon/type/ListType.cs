// Stand-in for the base engine's ListType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface ListType : SimpleType
	{
		SimpleType getItemType();
	}
}
