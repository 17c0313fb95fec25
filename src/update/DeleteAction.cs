/*
 * Pending action that deletes one mutable node when the pending update list is applied. It skips
 * nodes that were already deleted. For node kinds 1, 2 and 3 it also clears the type annotation of
 * the former parent. Its tree's root is recorded in the caller's affected-root set.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.update
{
	public class DeleteAction : PendingUpdateAction
	{
		[LineNumberTable(new byte[]
		{
			159,
			165,
			104,
			103,
			104,
			144
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public DeleteAction(NodeInfo node)
		{
			targetNode = node;
			// The node is stored before the check, but a non-mutable node makes the constructor
			// throw, so no action exists for it.
			if (!(node is MutableNodeInfo))
			{
				string message = "Attempting to delete a non-updateable node";
				throw new java.lang.IllegalArgumentException(message);
			}
		}

		[Throws(new string[] { "net.sf.saxon.trans.XPathException" }), LineNumberTable(new byte[]
		{
			159,
			185,
			146,
			108,
			113,
			114,
			112,
			108,
			166
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void apply(XPathContext context, java.util.Set affectedRootSet)
		{
			// If the same node is scheduled twice, the first apply deletes it and the second
			// returns here without touching the affected-root set.
			if (((MutableNodeInfo)targetNode).isDeleted())
			{
				return;
			}
			int nodeKind = targetNode.getNodeKind();
			// The parent and the root are both read before delete is called; for node kinds 1–3
			// the node must have a parent, because the parent is dereferenced below.
			MutableNodeInfo mutableNodeInfo = (MutableNodeInfo)targetNode.getParent();
			affectedRootSet.add(targetNode.getRoot());
			((MutableNodeInfo)targetNode).delete();
			if (nodeKind == 1 || nodeKind == 2 || nodeKind == 3)
			{
				mutableNodeInfo.removeTypeAnnotation();
			}
		}

		public override NodeInfo getTargetNode()
		{
			return targetNode;
		}

		public override int getApplyPhase()
		{
			// Matches the PHASE constant.
			return 5;
		}

		private NodeInfo targetNode;

		public const int PHASE = 5;
	}
}
