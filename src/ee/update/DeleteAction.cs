/*
 * Deletes one mutable node when applied and adds the root of that node's tree to the affected set.
 * The constructor rejects nodes that are not MutableNodeInfo with IllegalArgumentException.
 */
using IKVM.Attributes;
using java.lang;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using MutableNodeInfo = net.sf.saxon.om.MutableNodeInfo;
using java.util;

namespace com.weldelia.ee.update
{
    public class DeleteAction : PendingUpdateAction
    {

        private NodeInfo targetNode;
        /// <summary>
        /// Same value that getApplyPhase returns.
        /// </summary>
        public new const int PHASE = 5;

        [LineNumberTable(new byte[] {
            159, 166, 104, 103, 104, 144
        })]
        public DeleteAction(NodeInfo node)
        {
            this.targetNode = node;
            if (!(node is MutableNodeInfo))
            {
                throw new IllegalArgumentException("Attempting to delete a non-updateable node");
            }
        }

        [LineNumberTable(new byte[] {
            159, 185, 146, 108, 113, 114, 112, 108, 168
        })]
        [Throws(new string[] {
        "net.sf.saxon.trans.XPathException"
        })]
        public override void apply(XPathContext context, Set affectedRootSet)
        {
            // An already deleted node is skipped, so a second delete of the same node does
            // nothing.
            if (!((MutableNodeInfo)this.targetNode).isDeleted())
            {
                // Kind and parent are read before delete() runs, so the annotation is removed from
                // the node's former parent.
                int nodeKind = targetNode.getNodeKind();
                MutableNodeInfo mutableNodeInfo = (MutableNodeInfo)targetNode.getParent();
                affectedRootSet.add(targetNode.getRoot());

                ((MutableNodeInfo)targetNode).delete();
                // Only deleting an element, attribute or text node clears the parent's type
                // annotation; other node kinds leave it in place.
                if (nodeKind == net.sf.saxon.type.Type.ELEMENT || nodeKind == net.sf.saxon.type.Type.ATTRIBUTE || nodeKind == net.sf.saxon.type.Type.TEXT)
                {
                    mutableNodeInfo.removeTypeAnnotation();
                }
            }
        }

        public override NodeInfo getTargetNode()
        {
            return targetNode;
        }

        public override int getApplyPhase()
        {
            return 5;
        }
    }
}
