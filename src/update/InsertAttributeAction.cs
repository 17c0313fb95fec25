/*
 * Pending action that adds one attribute with a given name, type, value and properties to an
 * element at apply time. It first rejects elements that are not mutable. It then rejects an
 * element that already has an attribute with the same namespace URI and local name, raising
 * XUDY0021. After adding the attribute it clears the element's type annotation. The getters expose
 * the attribute's name, type and value.
 */
using System.Runtime.CompilerServices;
using IKVM.Attributes;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.type;

namespace com.weldelia.update
{
	public class InsertAttributeAction : PendingUpdateAction
	{
		[LineNumberTable(new byte[]
		{
			159,
			134,
			75,
			104,
			103,
			103,
			103,
			119,
			104
		}), MethodImpl(MethodImplOptions.NoInlining)]
		public InsertAttributeAction(NodeInfo element, NodeName name, SimpleType typeCode, java.lang.CharSequence value, int properties)
		{
			this.element = element;
			this.name = name;
			this.typeCode = typeCode;
			this.value = value;
			this.properties = properties;
		}

		[LineNumberTable(new byte[]
		{
			2,
			109,
			144,
			127,
			4,
			223,
			31,
			114,
			127,
			35,
			112
		}), Throws(new string[] { "net.sf.saxon.trans.XPathException" }), MethodImpl(MethodImplOptions.NoInlining)]
		public override void apply(XPathContext context, java.util.Set affectedRootSet)
		{
			if (!(element is MutableNodeInfo))
			{
				string message = "Attempting to update a non-updateable element";
				throw new XPathException(message);
			}
			// Only the URI and the local part are compared, so an existing attribute with a
			// different prefix still counts as a duplicate.
			if (element.getAttributeValue(name.getURI(), name.getLocalPart()) != null)
			{
				string message2 = "Attempt to insert an attribute " + name.getDisplayName() + " that is already present on the target element";
				string errorCode = "XUDY0021";
				throw new XPathException(message2, errorCode);
			}
			// The root is recorded only after both checks have passed, so a rejected insert leaves
			// the affected-root set untouched.
			affectedRootSet.add(element.getRoot());
			MutableNodeInfo mutableNodeInfo = (MutableNodeInfo)element;
			mutableNodeInfo.addAttribute(name, typeCode, value, properties);
			((MutableNodeInfo)element).removeTypeAnnotation();
		}

		public override NodeInfo getTargetNode()
		{
			return element;
		}

		public virtual NodeName getAttributeName()
		{
			return name;
		}

		public virtual SimpleType getNewTypeCode()
		{
			return typeCode;
		}

		public virtual java.lang.CharSequence getNewStringValue()
		{
			return value;
		}

		public override int getApplyPhase()
		{
			// Runs in phase 2, the same phase InsertAction uses for every code other than 120.
			return 2;
		}

		private NodeInfo element;

		internal NodeName name;

		internal SimpleType typeCode;

		internal java.lang.CharSequence value;

		internal int properties;
	}
}
