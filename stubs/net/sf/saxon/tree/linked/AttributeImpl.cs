// Stand-in for the base engine's AttributeImpl: an attribute of an element of the linked tree, made
// when the attribute axis is read; it stands for the element's attribute of its position.
namespace net.sf.saxon.tree.linked
{
	public class AttributeImpl : NodeImpl
	{
		private readonly int index;

		public AttributeImpl(ElementImpl element, int index)
		{
			this.parent = element;
			this.index = index;
		}

		public virtual int getIndex()
		{
			return index;
		}

		private net.sf.saxon.tree.util.AttributeCollectionImpl attributes()
		{
			return (net.sf.saxon.tree.util.AttributeCollectionImpl)((ElementImpl)parent).getAttributeList();
		}

		internal override net.sf.saxon.om.NodeName getName()
		{
			return attributes().getNodeName(index);
		}

		public override int getNodeKind()
		{
			return net.sf.saxon.type.Type.ATTRIBUTE;
		}

		public override string getStringValue()
		{
			return attributes().getValue(index);
		}

		public override net.sf.saxon.type.SchemaType getSchemaType()
		{
			return attributes().getTypeAnnotation(index) ?? net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC;
		}

		public override bool isId()
		{
			// Only xml:id counts as an ID in this stub, unlike Saxon, where an attribute typed as
			// an ID by a DTD or schema is one too.
			return getFingerprint() == net.sf.saxon.om.StandardNames.XML_ID;
		}

		public override bool equals(object obj)
		{
			return obj is AttributeImpl other && other.parent == parent && other.index == index;
		}

		public override int hashCode()
		{
			return parent.hashCode() ^ (index + 1) * 31;
		}

		public override void copy(net.sf.saxon.@event.Receiver @out, int copyOptions, net.sf.saxon.expr.parser.Location locationId)
		{
			@out.attribute(getName(), (net.sf.saxon.type.SimpleType)getSchemaType(), getStringValueCS(), locationId, 0);
		}

		public override void delete()
		{
			parent.removeAttribute(this);
		}

		public override void rename(net.sf.saxon.om.NodeName nodeName0)
		{
			attributes().setAttribute(index, nodeName0, attributes().getTypeAnnotation(index), getStringValue(), attributes().getLocation(index), attributes().getProperties(index));
		}

		public override void replaceStringValue(global::java.lang.CharSequence charSequence0)
		{
			attributes().setAttribute(index, getName(), attributes().getTypeAnnotation(index), charSequence0.toString(), attributes().getLocation(index), attributes().getProperties(index));
		}

		// The attribute is replaced by the attributes given.
		public override void replace(net.sf.saxon.om.NodeInfo[] nodeInfos0, bool arg1)
		{
			NodeImpl element = parent;
			delete();
			foreach (net.sf.saxon.om.NodeInfo attribute in nodeInfos0)
			{
				element.addAttribute(net.sf.saxon.om.NameOfNode.makeName(attribute), (net.sf.saxon.type.SimpleType)attribute.getSchemaType(), attribute.getStringValueCS(), 0);
			}
		}

		public override void removeTypeAnnotation()
		{
			setTypeAnnotation(net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC);
			parent.removeTypeAnnotation();
		}

		public override void setTypeAnnotation(object arg0)
		{
			attributes().setAttribute(index, getName(), arg0, getStringValue(), attributes().getLocation(index), attributes().getProperties(index));
		}
	}
}
