// Stand-in for the base engine's TinyElementImpl: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyElementImpl : TinyNodeImpl
	{
		internal TinyElementImpl(TinyTree tree, net.sf.saxon.om.NodeName name) : base(tree, net.sf.saxon.type.Type.ELEMENT, name, null)
		{
		}
	}
}
