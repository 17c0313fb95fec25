/*
 * Replaces a node in its parent with a list of new nodes when updates are applied. apply does
 * nothing when the target or its parent is already marked deleted. Otherwise it calls replace on
 * the target with the stored content, records the tree's root as affected, and removes the
 * parent's type annotation. getNewContent exposes the replacement array, and the action reports
 * phase 3.
 */
using j = IKVM.Runtime.JNI;
using H = IKVM.Attributes.HideFromJavaAttribute;
using I = IKVM.Attributes.InnerClassAttribute;
using J = IKVM.Attributes.JavaModuleAttribute;
using M = IKVM.Attributes.JavaModifiers;
using P = IKVM.Attributes.ParameterNameAttribute;
using R = IKVM.Runtime;
using s = IKVM.Attributes.SignatureAttribute;
using S = System;
using SC = System.Collections;
using T = IKVM.Attributes.RemappedTypeAttribute;
using W = IKVM.Attributes.RemappedClassAttribute;
using x = IKVM.Attributes.RemappedInterfaceMethodAttribute;
using X = IKVM.Attributes.ThrowsAttribute;
namespace com.weldelia.ee.update{
using com.weldelia.ee.bytecode;
    using com.weldelia.ee.schema;
    using com.weldelia.ee.stream;
    using com.weldelia.ee.stream.adjunct;
    using net.sf.saxon;
    using net.sf.saxon.expr;
    using net.sf.saxon.expr.@parser;
    using net.sf.saxon.expr.sort;
    using net.sf.saxon.lib;
    using net.sf.saxon.om;
    using net.sf.saxon.query;
    using net.sf.saxon.serialize;
    using net.sf.saxon.trace;
    using net.sf.saxon.tree;
    using net.sf.saxon.type;
    using net.sf.saxon.value;
    using net.sf.saxon.z;
    
    public class ReplaceNodeAction : com.weldelia.ee.update.PendingUpdateAction
    {
        private net.sf.saxon.om.NodeInfo[] content;
        private net.sf.saxon.om.MutableNodeInfo targetNode;
        public ReplaceNodeAction(net.sf.saxon.om.NodeInfo[] content, net.sf.saxon.om.MutableNodeInfo targetNode)
            : base()
        {
            {
                this.content = content;
                this.targetNode = targetNode;
            }
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override void apply(net.sf.saxon.expr.XPathContext context, java.util.Set affectedRootSet)
        {
            // The root is taken before replace, while the target is still part of its tree.
            net.sf.saxon.om.NodeInfo root = this.targetNode.getRoot();
            // The parent is cast to MutableNodeInfo, so the target must have an updatable parent.
            net.sf.saxon.om.MutableNodeInfo parent = (net.sf.saxon.om.MutableNodeInfo) this.targetNode.getParent();
            // If the node or its parent is already marked deleted, the whole replacement is
            // skipped and nothing is added to the affected set.
            if (parent.isDeleted() || this.targetNode.isDeleted())
            {
                return;
            }
            this.targetNode.replace(this.content, true);
            affectedRootSet.add(root);
            // Remove any type annotation that may change as a result of this operation
            parent.removeTypeAnnotation();
        }
        public override net.sf.saxon.om.NodeInfo getTargetNode()
        {
            return this.targetNode;
        }
        public virtual net.sf.saxon.om.NodeInfo[] getNewContent()
        {
            // Returns the stored array itself. Changes a caller makes to it show up in the content
            // that apply uses.
            return this.content;
        }
        public override int getApplyPhase()
        {
            return 3;
        }
    }
}
