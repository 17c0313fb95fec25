/*
 * Carries out one rename on a tree node when updates are applied. The constructor keeps the target
 * and passes the requested name through fixNodeName. apply records the node's root as affected,
 * renames the node in place, and drops the type annotation of a renamed element or attribute.
 * apply casts the node to MutableNodeInfo, so the target must be updatable; RenameExpression
 * checks this before it builds the action. The action reports phase 0.
 */
using System;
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
    
    public class RenameAction : com.weldelia.ee.update.PendingUpdateAction
    {
        private net.sf.saxon.om.NodeInfo node;
        private net.sf.saxon.om.NodeName newName;
        /// <summary>
        /// Returns the name produced by the constructor's fixNodeName step, which is not
        /// necessarily the name that was passed in.
        /// </summary>
        public virtual net.sf.saxon.om.NodeName getNewName()
        {
            return this.newName;
        }
        public const int PHASE = 0;
        public RenameAction(net.sf.saxon.om.NodeInfo node, net.sf.saxon.om.NodeName newName)
            : base()
        {
            {
                this.node = node;
                this.newName = fixNodeName(newName);
            }
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override void apply(net.sf.saxon.expr.XPathContext context, java.util.Set affectedRootSet)
        {
            // The root is recorded before the rename, so the tree is already in the affected set
            // even if rename throws.
            affectedRootSet.add(this.node.getRoot());
            ((net.sf.saxon.om.MutableNodeInfo) (this.node)).rename(this.newName);
            // Remove any type annotation that may change as a result of this operation.
            int kind = this.node.getNodeKind();
            // Only elements and attributes lose their annotation. A renamed processing instruction
            // is left as rename left it.
            if (kind == net.sf.saxon.type.Type.ELEMENT || kind == net.sf.saxon.type.Type.ATTRIBUTE)
            {
                ((net.sf.saxon.om.MutableNodeInfo) (this.node)).removeTypeAnnotation();
            }
        }
        public override net.sf.saxon.om.NodeInfo getTargetNode()
        {
            return this.node;
        }
        public override int getApplyPhase()
        {
            return 0;
        }
    }
}
