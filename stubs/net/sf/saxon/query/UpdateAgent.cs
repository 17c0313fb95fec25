// Stand-in for the base engine's UpdateAgent: called with each tree an update query has changed.
namespace net.sf.saxon.query
{
	public interface UpdateAgent
	{
		void update(net.sf.saxon.om.NodeInfo node, net.sf.saxon.Controller controller);
	}
}
