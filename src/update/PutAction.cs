/*
 * Pending update that writes a node as XML to an output URI, applied in phase 6. apply builds
 * serialization properties backed by the configuration's defaults and overrides only method, so
 * any other default settings still take effect. It adds nothing to the affected root set, because
 * no tree is changed.
 */
using java.lang;
using java.util;
using javax.xml.transform.stream;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.query;
using net.sf.saxon.trans;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.update
{
	public class PutAction : PendingUpdateAction
	{
		private NodeInfo node;

		private string outputUri;

		public const int PHASE = 6;

		[LineNumberTable(new byte[]
		{
			159, 165, 104, 103, 103
		})]
		public PutAction(NodeInfo node, string outputUri)
		{
			this.node = node;
			this.outputUri = outputUri;
		}

		[LineNumberTable(new byte[]
		{
			159, 180, 108, 118, 113, 109
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void apply(XPathContext context, Set affectedRootSet)
		{
			StreamResult streamResult = new StreamResult(this.outputUri);
			Properties properties = new Properties(context.getConfiguration().getDefaultSerializationProperties());
			properties.setProperty("method", "xml");
			QueryResult.serialize(this.node, streamResult, properties);
		}

		public override NodeInfo getTargetNode()
		{
			return this.node;
		}

		public override int getApplyPhase()
		{
			return 6;
		}
	}
}
