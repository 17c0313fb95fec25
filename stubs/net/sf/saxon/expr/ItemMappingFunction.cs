// Stand-in for the base engine's ItemMappingFunction: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public interface ItemMappingFunction
	{
		net.sf.saxon.om.Item mapItem(net.sf.saxon.om.Item item);
	}
}
