// Stand-in for the base engine's TreeInfo: the members that the files call or override.
namespace net.sf.saxon.om
{
	public interface TreeInfo : javax.xml.transform.Source
	{
		string javax.xml.transform.Source.getSystemId()
		{
			return getRootNode().getSystemId();
		}

		void javax.xml.transform.Source.setSystemId(string systemId)
		{
			throw new java.lang.UnsupportedOperationException("setSystemId");
		}

		net.sf.saxon.Configuration getConfiguration();

		long getDocumentNumber();

		net.sf.saxon.om.NodeInfo getRootNode();

		net.sf.saxon.om.NodeInfo selectID(string arg0, bool arg1);

		global::java.util.Iterator getUnparsedEntityNames();

		void setCopyAccumulators(bool arg0)
		{
		}
	}
}
