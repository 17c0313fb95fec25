/*
 * Pending update that replaces one attribute of an element with a list of new attributes, applied
 * in phase 3. apply requires a mutable element and records its root as affected. It then removes
 * the old attribute, adds each new entry in index order, and finally drops the element's type
 * annotation.
 */
using java.lang;
using java.util;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.type;
using IKVM.Attributes;
using IKVM.Runtime;

namespace com.weldelia.update
{
	public class ReplaceAttributeAction : PendingUpdateAction
	{
		private NodeInfo element;

		private NodeInfo oldAttribute;

        /// <summary>
        /// Indexed list of attributes to add, where each index supplies a name, type annotation,
        /// value and properties.
        /// </summary>
        internal AttributeCollection newAttributes;

        public virtual NodeInfo getOldAttribute()
		{
			return this.oldAttribute;
		}

		public virtual AttributeCollection getNewAttributes()
		{
			return this.newAttributes;
		}

		[LineNumberTable(new byte[]
		{
			159, 170, 104, 103, 103, 103
		})]
		public ReplaceAttributeAction(NodeInfo element, NodeInfo oldAttribute, AttributeCollection newAttributes)
		{
			this.element = element;
			this.oldAttribute = oldAttribute;
			this.newAttributes = newAttributes;
		}

		[LineNumberTable(new byte[]
		{
			159, 188, 109, 144, 114, 118, 108, 105, 
			109, 109, 110, 110, 121, 144, 255, 13, 
			56, 233, 74, 112
		})]
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override void apply(XPathContext context, Set affectedRootSet)
		{
			// Without a mutable element, none of the removal or addition steps can run.
			bool flag = !(this.element is MutableNodeInfo);
			if (flag)
			{
				throw new net.sf.saxon.trans.XPathException("Attempting to update a non-updateable element");
			}
			affectedRootSet.add(this.element.getRoot());
			((MutableNodeInfo)this.element).removeAttribute(this.oldAttribute);
			int length = this.newAttributes.getLength();
			int num = 0;
			while (num < length)
			{
				NodeName nodeName = this.newAttributes.getNodeName(num);
				SimpleType typeAnnotation = this.newAttributes.getTypeAnnotation(num);
				string value = this.newAttributes.getValue(num);
				int properties = this.newAttributes.getProperties(num);
				// A name already present on the element stops the replacement with an error. By
				// then the old attribute is already removed and the earlier entries already added.
				// For example, replacing a with (b, c) on an element that also has c adds b and
				// then fails at c.
				bool flag2 = this.element.getAttributeValue(nodeName.getURI(), nodeName.getLocalPart()) != null;
				if (flag2)
				{
					throw new net.sf.saxon.trans.XPathException("Attempting to add an attribute that already exists");
				}
				((MutableNodeInfo)this.element).addAttribute(nodeName, typeAnnotation, (CharSequence)value, properties);
				num++;
			}
			((MutableNodeInfo)this.element).removeTypeAnnotation();
		}

		public override NodeInfo getTargetNode()
		{
			return this.element;
		}

		public override int getApplyPhase()
		{
			return 3;
		}
	}
}
