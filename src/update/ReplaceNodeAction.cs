/*
 * Pending update that replaces a target node with new content nodes, applied in phase 3. apply
 * does nothing if the target or its parent is already deleted. Otherwise it performs the
 * replacement, records as affected the root read before the change, and drops the parent's type
 * annotation.
 */
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.update
{
	public class ReplaceNodeAction : PendingUpdateAction
	{
		private NodeInfo[] content;

		private MutableNodeInfo targetNode;

		[LineNumberTable(new byte[]
		{
			159, 168, 104, 103, 103
		})]
		public ReplaceNodeAction(NodeInfo[] content, MutableNodeInfo targetNode)
		{
			this.content = content;
			this.targetNode = targetNode;
		}

		[LineNumberTable(new byte[]
		{
			159, 185, 108, 113, 117, 114, 104, 134
		})]
		public override void apply(XPathContext context, Set affectedRootSet)
		{
			// Root and parent are read before replace, while the target is still attached.
			NodeInfo root = ((NodeInfo)this.targetNode).getRoot();
			MutableNodeInfo mutableNodeInfo = (MutableNodeInfo)((NodeInfo)this.targetNode).getParent();
			bool flag = !mutableNodeInfo.isDeleted() && !this.targetNode.isDeleted();
			if (flag)
			{
				this.targetNode.replace(this.content, true);
				affectedRootSet.add(root);
				mutableNodeInfo.removeTypeAnnotation();
			}
		}

		public override NodeInfo getTargetNode()
		{
			return this.targetNode;
		}

		public virtual NodeInfo[] getNewContent()
		{
			return this.content;
		}

		public override int getApplyPhase()
		{
			return 3;
		}
	}
}
