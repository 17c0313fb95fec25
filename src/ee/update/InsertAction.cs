using System;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;

namespace com.weldelia.ee.update
{
    using NodeInfo = net.sf.saxon.om.NodeInfo;
    using MutableNodeInfo = net.sf.saxon.om.MutableNodeInfo;
    using Type = net.sf.saxon.type.Type;
    using System.Linq;

    /// <summary>
    ///  Action corresponding to a PendingUpdate of the "insert" form
    /// </summary>

    [Serializable]
    public class InsertAction : PendingUpdateAction
    {
        private NodeInfo[] content;

        private MutableNodeInfo targetNode;

        private int position;

        private bool inheritNamespaces = true;

        /// <summary>
        /// Create an insert action
        /// </summary>
        /// <param name="content">the nodes to be inserted</param>
        /// <param name="targetNode">the node relative to which insertion is to take place</param>
        /// <param name="position">the position of the inserted nodes relative to the target node: insertInto,
        /// insertAsFirst, insertAsLast, insertBefore, insertAfter</param>
        /// <param name="inherit">true if the inherited namespaces are to be reproduced in the copy. In the
        /// case of insertInto, false means preserve namespaces.</param>

        public InsertAction(NodeInfo[] content,
                            MutableNodeInfo targetNode,
                            int position,
                            bool inherit)
        {
            this.content = content;
            this.targetNode = targetNode;
            this.position = position;
            this.inheritNamespaces = inherit;
        }

        /// <summary>
        /// Apply the insert action
        /// </summary>
        /// <param name="context">XPath dynamic context</param>
        /// <param name="affectedRootSet">a set to which the root node of any affected trees must be added</param>

        public override void apply(net.sf.saxon.expr.XPathContext context, java.util.Set affectedRootSet)
        {
            // Only element and text nodes count here; inserting only comments or processing
            // instructions leaves the type annotation unchanged.
            bool containsParentlessNodes = content.Any(n => n.getNodeKind() == Type.ELEMENT || n.getNodeKind() == Type.TEXT);

            switch (position)
            {
                // Positions 116 and 119 insert as first, as children and as preceding siblings;
                // 117, 118 and 120 insert last, as children and as following siblings.
                case 116:
                    targetNode.insertChildren(content, true, inheritNamespaces);
                    if (containsParentlessNodes)
                    {
                        targetNode.removeTypeAnnotation();
                    }
                    break;
                case 119:
                    targetNode.insertSiblings(content, true, inheritNamespaces);
                    if (containsParentlessNodes)
                    {
                        ((MutableNodeInfo)targetNode.getParent()).removeTypeAnnotation();
                    }
                    break;
                // Cases 117 and 120 do the same work and differ only in the phase chosen in
                // getApplyPhase.
                case 117:
                case 120:
                    targetNode.insertChildren(content, false, inheritNamespaces);
                    if (containsParentlessNodes)
                    {
                        targetNode.removeTypeAnnotation();
                    }
                    break;
                case 118:
                    targetNode.insertSiblings(content, false, inheritNamespaces);
                    if (containsParentlessNodes)
                    {
                        ((MutableNodeInfo)targetNode.getParent()).removeTypeAnnotation();
                    }
                    break;
                default:
                    // An unknown position code fails only when the action is applied, not when it
                    // is built.
                    throw new java.lang.UnsupportedOperationException("Unknown insert position " + position);
            }
            // The root is recorded even when nothing was annotated, so every insertion marks its
            // tree as affected.
            affectedRootSet.add(targetNode.getRoot());
        }


        /// <summary>
        /// Get the node that is the target of the pending update. In the event of a conflict between two pending
        /// updates, the system uses this information: no two actions in the pending update list may use the same
        /// target node unless the operations are compatible.
        /// </summary>

        public override net.sf.saxon.om.NodeInfo getTargetNode()
        {
            return targetNode;
        }

        /// <summary>
        /// Determine at which stage the action is to be applied.
        /// </summary>
        /// <returns>a small integer indicating the stage at which the action is to run. Zero indicates
        /// the first update phase, which is used for creating new nodes. The main phase is 1, and 2
        /// indicates a post-processing phase.</returns>

        public override int getApplyPhase()
        {
            // Position 120 runs in the main phase 1; every other position runs later, in phase 2.
            return position == 120 ? 1 : 2;
        }
    }
}
