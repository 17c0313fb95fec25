// Stand-in for the base engine's s9api Step: a function from an item to the items it selects.
namespace net.sf.saxon.s9api.streams
{
	public abstract class Step : java.lang.Object
	{
		public abstract java.util.List apply(net.sf.saxon.s9api.XdmItem item);
	}
}
