/*
 * Pending update that renames a node in place during phase 0, the lowest phase number among these
 * actions. apply records the node's root as affected, renames the node through MutableNodeInfo,
 * and drops the type annotation only when the node is of kind 1 or 2.
 */
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.update
{
	public class RenameAction : PendingUpdateAction
	{
		private NodeInfo node;

        private NodeName newName;

        public const int PHASE = 0;

        public virtual NodeName getNewName()
		{
			return newName;
		}

        [LineNumberTable(new byte[]
		{
			159, 167, 104, 103, 103
		})]
		public RenameAction(NodeInfo node, NodeName nameCode)
		{
			this.node = node;
			this.newName = nameCode;
		}

		[LineNumberTable(new byte[]
		{
			159, 181, 114, 118, 108, 104, 144
		})]
		public override void apply(XPathContext context, Set affectedRootSet)
		{
			affectedRootSet.add(this.node.getRoot());
			((MutableNodeInfo)this.node).rename(this.newName);
			int nodeKind = this.node.getNodeKind();
			bool flag = nodeKind == 1 || nodeKind == 2;
			if (flag)
			{
				((MutableNodeInfo)this.node).removeTypeAnnotation();
			}
		}

		public override NodeInfo getTargetNode()
		{
			return this.node;
		}

		public override int getApplyPhase()
		{
			return 0;
		}
	}
}
