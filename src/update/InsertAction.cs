/*
 * Pending action that inserts an array of nodes, either as children of a mutable target node or as
 * its siblings, chosen by a position code. After inserting, it may clear a type annotation and
 * records the target's root as affected. The position code also decides which apply phase the
 * action runs in.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.type;

namespace com.weldelia.update
{
	public class InsertAction : PendingUpdateAction
	{
		[LineNumberTable(new byte[]
		{
			159,
			134,
			67,
			104,
			103,
			103,
			103,
			103
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public InsertAction(NodeInfo[] content, MutableNodeInfo targetNode, int position, bool inherit)
		{
			this.content = content;
			this.targetNode = targetNode;
			this.position = position;
			inheritNamespaces = inherit;
		}

		[LineNumberTable(new byte[]
		{
			1,
			98,
			117,
			105,
			106,
			98,
			226,
			60,
			230,
			71,
			159,
			8,
			120,
			102,
			240,
			69,
			120,
			102,
			208,
			120,
			102,
			215,
			120,
			99,
			215,
			159,
			11,
			114
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public override void apply(XPathContext context, java.util.Set affectedRootSet)
		{
			// Becomes 1 if any content node has kind 1 or 3; that flag decides whether a type
			// annotation is cleared after the insert. Empty content leaves it 0.
			int num = 0;
			NodeInfo[] array = content;
			int num2 = array.Length;
			for (int i = 0; i < num2; i++)
			{
				NodeInfo nodeInfo = array[i];
				int nodeKind = nodeInfo.getNodeKind();
				if (nodeKind == 1 || nodeKind == 3)
				{
					num = 1;
					break;
				}
			}
			switch (position)
			{
			// Codes 116 and 117/120 insert into the target's children, with the boolean true or
			// false respectively. Codes 119 and 118 insert siblings, with true or false. For
			// example, one kind-3 node with code 118 calls insertSiblings(content, false, …) and
			// clears the parent's annotation.
			case 116:
				targetNode.insertChildren(content, true, inheritNamespaces);
				if (1 == num)
				{
					targetNode.removeTypeAnnotation();
				}
				break;
			case 117:
			case 120:
				targetNode.insertChildren(content, false, inheritNamespaces);
				if (1 == num)
				{
					targetNode.removeTypeAnnotation();
				}
				break;
			case 119:
				targetNode.insertSiblings(content, true, inheritNamespaces);
				if (1 == num)
				{
					((MutableNodeInfo)((NodeInfo)targetNode).getParent()).removeTypeAnnotation();
				}
				break;
			case 118:
				targetNode.insertSiblings(content, false, inheritNamespaces);
				if (1 == num)
				{
					((MutableNodeInfo)((NodeInfo)targetNode).getParent()).removeTypeAnnotation();
				}
				break;
			default:
			{
				string message = "Unknown insert position " + position;
				// Any other code fails here, before the root is recorded.
				throw new java.lang.UnsupportedOperationException(message);
			}
			}
			affectedRootSet.add(((NodeInfo)targetNode).getRoot());
		}

		public override NodeInfo getTargetNode()
		{
			return targetNode;
		}

		public override int getApplyPhase()
		{
			// Code 120 runs in phase 1; every other code runs in phase 2.
			return (position == 120) ? 1 : 2;
		}

		private NodeInfo[] content;

		private MutableNodeInfo targetNode;

		private int position;

		private bool inheritNamespaces;
	}
}
