using System;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;
namespace com.weldelia.ee.update
{
	using NodeInfo = net.sf.saxon.om.NodeInfo;
	using NodeName = net.sf.saxon.om.NodeName;
	using MutableNodeInfo = net.sf.saxon.om.MutableNodeInfo;
	using XPathException = net.sf.saxon.trans.XPathException;
	using SimpleType = net.sf.saxon.type.SimpleType;
	using CharSequence = java.lang.CharSequence;

    /// <summary>
    ///  Action corresponding to a PendingUpdate of the "insert attribute" form
    /// </summary>
    [Serializable]
    public class InsertAttributeAction : PendingUpdateAction{
    
    
        private NodeInfo element;
        internal NodeName name;
        internal SimpleType typeCode;
        internal CharSequence value;
        internal int properties;
        /// <summary>
        /// Create an insert action
        /// </summary>
        /// <param name="element">the element to which the attribute is to be added</param>
        /// <param name="name">the name of the attribute</param>
        /// <param name="typeCode">the schema type of the new attribute node</param>
        /// <param name="value">the string value of the new attribute node</param>
        /// <param name="properties">properties of the inserted node</param>
        public InsertAttributeAction(NodeInfo element, NodeName name, SimpleType typeCode, CharSequence value, int properties) {this.element = element;
            // The name passes through fixNodeName before it is stored, so getAttributeName returns
            // the processed name and not the one supplied.
            this.name = fixNodeName(name);
            this.typeCode = typeCode;
            this.value = value;
            this.properties = properties;
        }
        /// <summary>
        /// Apply the insert action
        /// </summary>
        /// <param name="context">XPath dynamic context</param>
        /// <param name="affectedRootSet">a set to which the root node of any affected trees must be added</param>


        [IKVM.Attributes.Throws(typeof(net.sf.saxon.trans.XPathException))]
        public override void  apply(net.sf.saxon.expr.XPathContext context, java.util.Set affectedRootSet)
        {
            // The element check runs at apply time, so a non-mutable target is reported only when
            // the pending update list is applied.
            if (!(element is MutableNodeInfo))
                throw new XPathException("Attempting to update a non-updateable element");

            // An attribute with the same namespace URI and local name, whatever its prefix,
            // already present on the element makes the insertion fail with XUDY0021 instead of
            // replacing the attribute.
            if (element.getAttributeValue(name.getURI(), name.getLocalPart()) != null) {
                throw new XPathException("Attempt to insert an attribute " + name.getDisplayName() +
                    " that is already present on the target element", "XUDY0021");
            }

            // The root is recorded before the attribute is added, so it is listed even if
            // addAttribute then fails.
            affectedRootSet.add(element.getRoot());

            ((MutableNodeInfo)element).addAttribute(name, typeCode, value, properties);
            ((MutableNodeInfo)element).removeTypeAnnotation();
        }

        /// <summary>
        /// Get the node that is the target of the pending update. In the event of a conflict between two pending
        /// updates, the system uses this information: no two actions in the pending update list may use the same
        /// target node unless the operations are compatible.
        /// </summary>

        public override NodeInfo getTargetNode()
        {
            return element;
        }

        /// <summary>
        /// For an "insert attribute" action, get the name of the attribute that is to be inserted.
        /// </summary>

        public virtual NodeName getAttributeName()
        {
            return name;
        }

        /// <summary>
        /// For an "insert attribute" action, get the proposed type annotation of the attribute
        /// that is to be inserted.
        /// </summary>

        public virtual SimpleType getNewTypeCode()
        {
            return typeCode;
        }

        /// <summary>
        /// For an "insert attribute" action, get the proposed new string value of the attribute
        /// that is to be inserted
        /// </summary>

        public virtual CharSequence getNewStringValue()
        {
            return value;
        }

        /// <summary>
        /// Determine at which stage the action is to be applied.
        /// </summary>
        /// <returns>a small integer indicating the stage at which the action is to run. Zero indicates
        /// the first update phase, which is used for creating new nodes. The main phase is 1, and 2
        /// indicates a post-processing phase.</returns>

        public override int getApplyPhase()
        {
            // Attribute insertion always runs in phase 2, after main-phase actions.
            return 2;
        }
    }
}
