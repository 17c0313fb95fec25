/*
 * Represents a pending request to write a node out to a URI. The constructor stores the node and
 * destination, and apply serializes that node to the URI using the primary serialization
 * properties of the executable run by the context's controller. Unlike the rename and replace
 * actions, apply adds nothing to the affected root set and leaves the tree unchanged. The action
 * reports its phase as 6.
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
    
    public class PutAction : com.weldelia.ee.update.PendingUpdateAction
    {
        private net.sf.saxon.om.NodeInfo node;
        private string outputUri;
        public const int PHASE = 6;
        public PutAction(net.sf.saxon.om.NodeInfo node, string outputUri)
            : base()
        {
            {
                this.node = node;
                this.outputUri = outputUri;
            }
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override void apply(net.sf.saxon.expr.XPathContext context, java.util.Set affectedRootSet)
        {
            // The output URI string is given to StreamResult as its system identifier, so that URI
            // alone decides where the output goes.
            javax.xml.transform.stream.StreamResult result = new javax.xml.transform.stream.StreamResult(this.outputUri);
            // The properties are read when apply runs, from the primary serialization settings.
            // Every put in the same executable therefore uses the same output options.
            java.util.Properties props = context.getController().getExecutable().getPrimarySerializationProperties().getProperties();
            // A failure while serializing leaves this method as the XPathException declared on
            // apply.
            net.sf.saxon.query.QueryResult.serialize(this.node, (javax.xml.transform.Result) (result), props);
        }
        public override net.sf.saxon.om.NodeInfo getTargetNode()
        {
            return this.node;
        }
        public override int getApplyPhase()
        {
            // Returns the literal 6, the same value as PHASE.
            return 6;
        }
    }
}
