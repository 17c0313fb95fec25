/*
 * Pending update that replaces a node's string value, drops the type annotation for node kinds 1,
 * 3 and 2, and records as affected the root read before the change.
 */
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.update
{
	public class ReplaceValueAction : PendingUpdateAction
	{
		private string content;

		private MutableNodeInfo targetNode;

		[LineNumberTable(new byte[]
		{
			159, 172, 104, 103, 103
		})]
		public ReplaceValueAction(string content, MutableNodeInfo targetNode)
		{
			this.content = content;
			this.targetNode = targetNode;
		}

		[LineNumberTable(new byte[]
		{
			159, 189, 108, 127, 2, 108, 108, 139, 
			104
		})]
		public override void apply(XPathContext context, Set affectedRootSet)
		{
			NodeInfo root = ((NodeInfo)this.targetNode).getRoot();
			this.targetNode.replaceStringValue((CharSequence)this.content);
			int nodeKind = ((NodeInfo)this.targetNode).getNodeKind();
			bool flag = nodeKind == 1 || nodeKind == 3 || nodeKind == 2;
			if (flag)
			{
				this.targetNode.removeTypeAnnotation();
			}
			affectedRootSet.add(root);
		}

		public override NodeInfo getTargetNode()
		{
			return this.targetNode;
		}

		[LineNumberTable(74)]
		public override int getApplyPhase()
		{
			// Element targets (kind 1) apply in phase 4, and every other kind applies in phase 1;
			// for example, replacing a text node's value happens in phase 1.
			return (((NodeInfo)this.targetNode).getNodeKind() != 1) ? 1 : 4;
		}
	}
}
