// Stand-in for the base engine's PlainType: the members that the files call or override.
namespace net.sf.saxon.type
{
	public interface PlainType : ItemType
	{
		java.lang.Iterable getPlainMemberTypes();
	}
}
