using IKVM.Attributes;
using java.io;
using java.util;
using net.sf.saxon.om;
using net.sf.saxon.tree.iter;
using net.sf.saxon.tree.tiny;

namespace com.weldelia.ptree
{
	public partial class PTreeWriter
	{
		private TextMangler mangler;

		public virtual void setTextMangler(TextMangler mangler)
		{
			this.mangler = mangler;
		}

		/// <summary>
		/// Writes the tree in the layout PTreeReader.readTree reads: the header, the name tables,
		/// then one block per node in document order, each carrying its depth.
		/// </summary>
		[Throws(new string[]
		{
			"net.sf.saxon.trans.XPathException",
			"java.io.IOException"
		})]
		public virtual void writeTree(TinyTree tree, DataOutputStream data)
		{
			// Set before the first codeOf call, which allocates fingerprints from it.
			this.pool = this.config.getNamePool();
			PrefixPool prefixPool = new PrefixPool();
			ArrayList nodes = new ArrayList();
			ArrayList depths = new ArrayList();
			// First pass: all nodes in document order, each with its depth. The root is at depth
			// 0.
			this.collect(tree.getRootNode(), 0, nodes, depths);
			ArrayList elementCodes = new ArrayList();
			ArrayList attributeCodes = new ArrayList();
			int attributeCount = 0;
			int namespaceCount = 0;
			int charCount = 0;
			// The counts are gathered before writing because the header that holds them comes
			// before any node block.
			for (int i = 0; i < nodes.size(); i++)
			{
				NodeInfo node = (NodeInfo)nodes.get(i);
				if (node.getNodeKind() == net.sf.saxon.type.Type.ELEMENT)
				{
					elementCodes.add(java.lang.Integer.valueOf(this.codeOf(prefixPool, node)));
					AxisIterator atts = node.iterateAxis(AxisInfo.ATTRIBUTE);
					NodeInfo att;
					while ((att = atts.next()) != null)
					{
						attributeCodes.add(java.lang.Integer.valueOf(this.codeOf(prefixPool, att)));
						attributeCount++;
					}
					namespaceCount += declaredNamespaces(node).Length;
				}
				else if (node.getNodeKind() == net.sf.saxon.type.Type.TEXT)
				{
					// Counts only text-node characters, before mangling. Comments and processing
					// instructions are not included.
					charCount += node.getStringValue().Length;
				}
			}
			data.writeInt(unchecked((int)0xBEE9AC1D));
			data.writeInt(this.version);
			// Header order: marker, version, 0, node count, attribute count, namespace count,
			// character count.
			data.writeInt(0);
			data.writeInt(nodes.size());
			data.writeInt(attributeCount);
			data.writeInt(namespaceCount);
			data.writeInt(charCount);
			this.handleNames(prefixPool, data, toIntArray(attributeCodes), toIntArray(elementCodes), null, null);
			// Starts at 0 to match the root's depth.
			int depth = 0;
			for (int i = 0; i < nodes.size(); i++)
			{
				NodeInfo node = (NodeInfo)nodes.get(i);
				int newDepth = ((java.lang.Integer)depths.get(i)).intValue();
				int kind = node.getNodeKind();
				// The two high bits say how the depth is given: 0 unchanged, 1 one deeper, 2 in the
				// next byte, 3 in the next int.
				if (newDepth == depth)
				{
					data.writeByte(kind);
				}
				else if (newDepth == depth + 1)
				{
					data.writeByte(1 << 6 | kind);
				}
				else if (newDepth < 256)
				{
					// Also used when moving shallower. For example, going from depth 5 to depth 2
					// writes (2 << 6 | kind), then 2.
					data.writeByte(2 << 6 | kind);
					data.writeByte(newDepth);
				}
				else
				{
					// Depths of 256 or more do not fit in a byte, so they are written as an int.
					data.writeByte(3 << 6 | kind);
					data.writeInt(newDepth);
				}
				depth = newDepth;
				if (kind == net.sf.saxon.type.Type.ELEMENT)
				{
					this.writeElement(prefixPool, node, data);
				}
				else if (kind == net.sf.saxon.type.Type.TEXT)
				{
					// Text, comment and processing-instruction content is mangled.
					// Processing-instruction names are not.
					this.writeString(this.mangle(node.getStringValue()), data, "");
				}
				else if (kind == net.sf.saxon.type.Type.COMMENT)
				{
					this.writeString(this.mangle(node.getStringValue()), data, "--");
				}
				else if (kind == net.sf.saxon.type.Type.PROCESSING_INSTRUCTION)
				{
					data.writeUTF(node.getLocalPart());
					this.writeString(this.mangle(node.getStringValue()), data, "?>");
				}
			}
		}

		private void collect(NodeInfo node, int depth, ArrayList nodes, ArrayList depths)
		{
			// Recursion depth equals tree depth.
			nodes.add(node);
			depths.add(java.lang.Integer.valueOf(depth));
			AxisIterator kids = node.iterateAxis(AxisInfo.CHILD);
			NodeInfo child;
			while ((child = kids.next()) != null)
			{
				this.collect(child, depth + 1, nodes, depths);
			}
		}

		private int codeOf(PrefixPool prefixPool, NodeInfo node)
		{
			int fingerprint = this.pool.allocateFingerprint(node.getURI(), node.getLocalPart());
			// The prefix code sits above bit 20 and the fingerprint fills the low 20 bits. For
			// example, prefix 2 and fingerprint 5 give 2097157.
			return prefixPool.obtainPrefixCode(node.getPrefix()) << 20 | fingerprint;
		}

		// The array of declared namespaces may end early with a null entry.
		private static NamespaceBinding[] declaredNamespaces(NodeInfo element)
		{
			NamespaceBinding[] declared = element.getDeclaredNamespaces(null);
			int count = 0;
			while (count < declared.Length && declared[count] != null)
			{
				count++;
			}
			NamespaceBinding[] result = new NamespaceBinding[count];
			System.Array.Copy(declared, result, count);
			return result;
		}

		private static int[] toIntArray(ArrayList list)
		{
			int[] result = new int[list.size()];
			for (int i = 0; i < result.Length; i++)
			{
				result[i] = ((java.lang.Integer)list.get(i)).intValue();
			}
			return result;
		}

		private string mangle(string s)
		{
			// With no mangler set, strings are written unchanged.
			return this.mangler == null ? s : this.mangler.mangle(java.lang.CharSequence.Cast(s)).toString();
		}

		[Throws(new string[]
		{
			"java.io.IOException"
		})]
		private void writeElement(PrefixPool prefixPool, NodeInfo node, DataOutputStream data)
		{
			int nameCode = this.allocateNameCode(prefixPool, this.codeOf(prefixPool, node));
			ArrayList atts = new ArrayList();
			AxisIterator iter = node.iterateAxis(AxisInfo.ATTRIBUTE);
			NodeInfo att;
			while ((att = iter.next()) != null)
			{
				atts.add(att);
			}
			NamespaceBinding[] namespaces = declaredNamespaces(node);
			// Bits 6-7 hold the name-code length minus one, bit 5 marks attributes, bit 4
			// namespaces; no type code is written, so the element reads back untyped.
			int ncLength = this.integerLength(nameCode);
			// Parses as (ncLength - 1) << 6. For example, a 3-byte name code gives 0x80.
			int code = ncLength - 1 << 6;
			code |= atts.isEmpty() ? 0 : 32;
			code |= namespaces.Length == 0 ? 0 : 16;
			data.writeByte(code);
			this.writeVariableInt(data, nameCode, ncLength);
			if (namespaces.Length != 0)
			{
				// The count comes first as a short, then a prefix and URI pair for each binding.
				data.writeShort(namespaces.Length);
				foreach (NamespaceBinding ns in namespaces)
				{
					data.writeUTF(ns.getPrefix());
					data.writeUTF(ns.getURI());
				}
			}
			if (!atts.isEmpty())
			{
				// The attribute count is a short that precedes the attribute records. Attribute
				// values are mangled like text.
				data.writeShort(atts.size());
				for (int i = 0; i < atts.size(); i++)
				{
					NodeInfo attribute = (NodeInfo)atts.get(i);
					this.writeAttribute(data, this.allocateNameCode(prefixPool, this.codeOf(prefixPool, attribute)), -1, false, false, this.mangle(attribute.getStringValue()));
				}
			}
		}
	}
}
