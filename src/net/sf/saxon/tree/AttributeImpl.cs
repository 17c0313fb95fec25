/*
 * Represents an attribute as a lightweight view onto one slot of its parent element's attribute
 * list. The node holds only the parent and an index, and every read (name, value, type annotation)
 * and most writes go to that list at that index. Deleting detaches the view by clearing the parent
 * and setting the index to -1, which later calls treat as the deleted state. Identity, hashing,
 * generated ids and document order are all derived from the parent plus the index. Attributes have
 * no siblings, and in document order they come just after their parent.
 */
using IKVM.Attributes;
using ikvm.@internal;
using java.io;
using java.lang;
using java.lang.reflect;
using net.sf.saxon.@event;
using net.sf.saxon.expr;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;
namespace net.sf.saxon.tree
{
	internal sealed class AttributeImpl : NodeImpl
	{
		[LineNumberTable(new byte[] {
		159, 173, 104, 103, 103
	})]
		public AttributeImpl(ElementImpl parent, int index)
		{
			// The pair must name an existing slot in the parent's attribute list; nothing is
			// checked here, and every accessor reads the list at this index.
			this.parent = parent;
			this.index = index;
		}

		[LineNumberTable(53)]
		public override int getTypeAnnotation()
		{
			return ((ElementImpl)parent).getAttributeList().getTypeAnnotation(index);
		}

		[LineNumberTable(new byte[] {
		159, 183, 151, 130
	})]
		public override int getNameCode()
		{
			// After delete() the parent is null and the index is -1; returning -1 here lets
			// isDeleted detect that state without touching the list.
			if (parent == null || index == -1)
			{
				return -1;
			}
			return ((ElementImpl)parent).getAttributeList().getNameCode(index);
		}

		[LineNumberTable(145)]
		public override string getStringValue()
		{
			return ((ElementImpl)parent).getAttributeList().getValue(index);
		}

		[LineNumberTable(new byte[]
	{
		160, 93, 107, 140, 103, 103
	})]
		public override void delete()
		{
			if (parent != null)
			{
				((ElementImpl)parent).removeAttribute(this);
			}
			// Clearing both fields detaches this view: isDeleted relies on index -1, and the
			// mutators guarded by a parent null check become no-ops.
			parent = null;
			index = -1;
		}

		[LineNumberTable(new byte[] { 12, 112, 130, 108 })]
		public override bool isId()
		{
			// One fixed fingerprint counts as an id whatever its type; any other attribute is an
			// id only if its type annotation is an id type in the configuration's type hierarchy.
			if (getFingerprint() == 388)
			{
				return true;
			}
			TypeHierarchy typeHierarchy = getConfiguration().getTypeHierarchy();
			return typeHierarchy.isIdCode(getTypeAnnotation());
		}

		[LineNumberTable(new byte[] {
		25, 108
	})]
		public override bool isIdref()
		{
			TypeHierarchy typeHierarchy = getConfiguration().getTypeHierarchy();
			return typeHierarchy.isIdrefsCode(getTypeAnnotation());
		}

		public override bool isNilled()
		{
			return false;
		}

		[LineNumberTable(new byte[] { 45, 107, 130, 103, 130, 103 })]
		public override bool isSameNodeInfo(NodeInfo other)
		{
			if (!(other is AttributeImpl))
			{
				return false;
			}
			// Reference equality is the quick path; separate view objects still denote the same
			// attribute when their parents are the same node and their indexes match.
			if (this == other)
			{
				return true;
			}
			AttributeImpl attributeImpl = (AttributeImpl)other;
			return parent.isSameNodeInfo(attributeImpl.parent) && index == attributeImpl.index;
		}

		[LineNumberTable(114)]
		public override int hashCode()
		{
			// Combines the same two parts that isSameNodeInfo compares; for example, index 3 XORs
			// 3 << 16 = 196608 into the parent's hash.
			return ((object)parent).GetHashCode() ^ index << 16;
		}

		[LineNumberTable(new byte[] { 75, 108 })]
		protected internal override long getSequenceNumber()
		{
			// Attributes are numbered after their parent: parent number + 32768 + index, so parent
			// 100 with index 2 gives 32870. A parent number of -1 is passed on unchanged rather
			// than offset.
			var num = parent.getSequenceNumber();
			if (num == -1L)
			{
				return -1L;
			}
			return num + 32768 + index;
		}

		public sealed override int getNodeKind()
		{
			// Kind 2 is the value that replace() demands of replacement nodes, whose error text
			// calls them attributes.
			return 2;
		}

		public override NodeInfo getNextSibling()
		{
			return null;
		}

		public override NodeInfo getPreviousSibling()
		{
			return null;
		}

		[LineNumberTable(169)]
		public override NodeImpl getPreviousInDocument()
		{
			return (NodeImpl)getParent();
		}

		[LineNumberTable(new byte[] { 127, 105 })]
		public override NodeImpl getNextInDocument(NodeImpl anchor)
		{
			// If this attribute is the anchor, the walk ends here; otherwise it continues as if
			// from the parent element.
			if (anchor == this)
			{
				return null;
			}
			return ((NodeImpl)getParent()).getNextInDocument(anchor);
		}

		[LineNumberTable(new byte[]
	{
		160, 73, 108, 104, 113
	})]
		public override void generateId(FastStringBuffer buffer)
		{
			// The id is the parent's id followed by 'a' and the index, so a parent id P and index
			// 1 give "Pa1", which keeps attributes of one element apart.
			getParent().generateId(buffer);
			buffer.append('a');
			buffer.append(Integer.toString(index));
		}

		[LineNumberTable(new byte[]
	{
		159, 93, 99, 103, 115, 127, 10
	})]
		[Throws(new string[] { "net.sf.saxon.trans.XPathException" })]
		public override void copy(Receiver receiver, int whichNamespaces, bool copyAnnotations, int locationId)
		{
			var nameCode = getNameCode();
			// Without copyAnnotations the type is sent as -1; the final properties argument is
			// always 0.
			var schemaType = copyAnnotations ? getTypeAnnotation() : (-1);
			receiver.attribute(nameCode, schemaType, getStringValue(), locationId, 0);
		}

		[LineNumberTable(223)]
		public override bool isDeleted()
		{
			// Counts as deleted when detached (index -1), when its slot no longer yields a name
			// code, or when the parent element is itself deleted.
			return !(index != -1 && getNameCode() != -1 && (parent == null || !((NodeImpl)parent).isDeleted()));
		}

		[LineNumberTable(new byte[]
	{
		160, 125, 103, 102, 106, 100, 108, 144, byte.MaxValue, 13, 59, 230, 71
	})]
		public override void replace(NodeInfo[] replacement, bool inherit)
		{
			// The parent is captured before delete() nulls it, so replacements go to the same
			// element. A non-attribute replacement throws after the original is already gone and
			// any earlier replacements have been added.
			var elementImpl = parent;
			delete();
			for (var i = 0; i < replacement.Length; i++)
			{
				if (replacement[i].getNodeKind() != 2)
				{
					throw new IllegalArgumentException("Replacement nodes must be attributes");
				}
				// Each replacement keeps its name code and string value, but its own type
				// annotation is dropped for the fixed code 631, with properties 0.
				elementImpl.addAttribute(replacement[i].getNameCode(), 631, replacement[i].getStringValue(), 0);
			}
		}

		[LineNumberTable(new byte[]
	{
		160, 144, 107, 127, 2, 137, 109, 107, 114, 103,
		114, 109, 240, 69
	})]
		public override void rename(int newNameCode)
		{
			// A detached attribute ignores renaming.
			if (parent == null)
			{
				return;
			}
			((AttributeCollectionImpl)((ElementImpl)parent).getAttributeList()).renameAttribute(index, newNameCode);
			// Only name codes with bits set above the low 20 get the namespace check. The high 16
			// bits of the namespace code are looked up on the parent. If that lookup returns -1,
			// the code is added as a new declaration. A binding that differs from the low 16 bits
			// throws, after the rename has already been applied.
			if (newNameCode >> 20 != 0)
			{
				int namespaceCode = getNamePool().getNamespaceCode(newNameCode);
				var uri = namespaceCode >> 16 & 65535;
				int uRICodeForPrefixCode = ((ElementImpl)parent).getURICodeForPrefixCode(uri);
				if (uRICodeForPrefixCode == -1)
				{
					parent.addNamespace(namespaceCode, false);
					return;
				}
				if (uRICodeForPrefixCode != (namespaceCode & 65535))
				{
					throw new IllegalArgumentException("Namespace binding of new name conflicts with existing namespace binding");
				}
			}
		}

		[LineNumberTable(new byte[]
	{
		159, 73, 75, 107, 118, 157
	})]
		public override void replaceStringValue(java.lang.CharSequence newStringValue)
		{
			// On a detached attribute this is silently ignored.
			if (parent != null)
			{
				var attributeCollectionImpl = (AttributeCollectionImpl)((ElementImpl)parent).getAttributeList();
				attributeCollectionImpl.replaceAttribute(index, newStringValue);
			}
		}

		[LineNumberTable(new byte[]
	{
		160, 176, 107, 118, 113, 139
	})]
		public override void removeTypeAnnotation()
		{
			if (parent != null)
			{
				var attributeCollectionImpl = (AttributeCollectionImpl)((ElementImpl)parent).getAttributeList();
				// Resets this slot's annotation to the fixed code 631 and then removes the parent
				// element's annotation as well.
				attributeCollectionImpl.setTypeAnnotation(index, 631);
				parent.removeTypeAnnotation();
			}
		}

		[LineNumberTable(new byte[]
	{
		160, 194, 107, 118, 141
	})]
		public override void setTypeAnnotation(int annotation)
		{
			if (parent != null)
			{
				var attributeCollectionImpl = (AttributeCollectionImpl)((ElementImpl)parent).getAttributeList();
				// Unlike removeTypeAnnotation, this leaves the parent element's annotation
				// untouched.
				attributeCollectionImpl.setTypeAnnotation(index, annotation);
			}
		}
	}
}
