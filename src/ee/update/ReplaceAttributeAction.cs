/*
 * Replaces one attribute of an element with a collection of new attributes when updates are
 * applied. apply checks that the element is updatable, records its root as affected, and removes
 * the old attribute. It then adds each new attribute with its name, type annotation, value and
 * properties, and finally removes the element's own type annotation. Getters expose the old
 * attribute and the new collection, and the action reports phase 3.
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
    
    public class ReplaceAttributeAction : com.weldelia.ee.update.PendingUpdateAction
    {
        private net.sf.saxon.om.NodeInfo element;
        private net.sf.saxon.om.NodeInfo oldAttribute;
        /// <summary>
        /// The field is internal rather than private, so other code in the assembly can read or
        /// replace the collection before apply runs.
        /// </summary>
        internal net.sf.saxon.om.AttributeCollection newAttributes;
        public virtual net.sf.saxon.om.NodeInfo getOldAttribute()
        {
            return this.oldAttribute;
        }
        public virtual net.sf.saxon.om.AttributeCollection getNewAttributes()
        {
            return this.newAttributes;
        }
        public ReplaceAttributeAction(net.sf.saxon.om.NodeInfo element, net.sf.saxon.om.NodeInfo oldAttribute, net.sf.saxon.om.AttributeCollection newAttributes)
            : base()
        {
            {
                this.element = element;
                this.oldAttribute = oldAttribute;
                this.newAttributes = newAttributes;
            }
        }
        [
        X(typeof(net.sf.saxon.trans.XPathException))]
        public override void apply(net.sf.saxon.expr.XPathContext context, java.util.Set affectedRootSet)
        {
            // The check comes before any change, so a non-updatable element leaves the tree
            // untouched and nothing is added to the affected set.
            if (!(this.element is net.sf.saxon.om.MutableNodeInfo))
            {
                throw new net.sf.saxon.trans.XPathException("Attempting to update a non-updateable element");
            }
            affectedRootSet.add(this.element.getRoot());
            ((net.sf.saxon.om.MutableNodeInfo) (this.element)).removeAttribute(this.oldAttribute);
            int length = this.newAttributes.getLength();
            for (int i = 0; i < length; i++)
            {
                net.sf.saxon.om.NodeName name = this.newAttributes.getNodeName(i);
                net.sf.saxon.type.SimpleType type = this.newAttributes.getTypeAnnotation(i);
                string value = this.newAttributes.getValue(i);
                int props = this.newAttributes.getProperties(i);
                // Existence is tested by namespace URI and local name only. A new attribute that
                // differs from an existing one only in prefix is still rejected.
                string existingVal = this.element.getAttributeValue(name.getURI(), name.getLocalPart());
                if (existingVal != null)
                {
                    // Throwing here leaves the old attribute removed and any earlier new
                    // attributes already added, and the element keeps its type annotation.
                    throw new net.sf.saxon.trans.XPathException("Attempting to add an attribute that already exists");
                }
                ((net.sf.saxon.om.MutableNodeInfo) (this.element)).addAttribute(name, type, (java.lang.CharSequence) value, props);
            }
            // Remove any type annotation that may change as a result of this operation
            ((net.sf.saxon.om.MutableNodeInfo) (this.element)).removeTypeAnnotation();
        }
        public override net.sf.saxon.om.NodeInfo getTargetNode()
        {
            return this.element;
        }
        public override int getApplyPhase()
        {
            return 3;
        }
    }
}
