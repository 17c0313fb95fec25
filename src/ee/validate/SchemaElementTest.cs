/*
 * Tests whether a node is an element that belongs, by name, to the substitution group of one
 * element declaration and carries a type annotation compatible with that member's declared type.
 * The constructor indexes the non-abstract group members twice, by fingerprint and by name. Each
 * matching path looks a node up in the index that suits its input, then applies matchesAnnotation
 * to the member found. The tiny-tree matcher and matchesNode also reject a nilled element unless
 * its declaration is nillable. A MissingComponentException raised during a check makes the node
 * fail to match instead of propagating.
 */
using System;
using System.Runtime.CompilerServices;

using IKVM.Attributes;

namespace com.weldelia.ee.validate
{
	[Implements(new string[]
	{
		"net.sf.saxon.pattern.SchemaNodeTest"
	})]
	public class SchemaElementTest : net.sf.saxon.pattern.NodeTest, net.sf.saxon.pattern.SchemaNodeTest
	{
		// The declaration this test was built from; equality, hashing, display and nillability all
		// follow it.
		private com.weldelia.ee.schema.ElementDecl head;

		// Non-abstract substitution group members keyed by fingerprint, used when a name code or
		// fingerprint is at hand; its key set is also reported as the required node names.
		[Signature("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/ee/schema/ElementDecl;>;")]
		private net.sf.saxon.z.IntHashMap groupByFingerprint;

		// The same members keyed by a name built from target namespace and local name with an
		// empty prefix, used when only a NodeName or node is available.
		[Signature("Ljava/util/HashMap<Lnet/sf/saxon/om/NodeName;Lcom/weldelia/ee/schema/ElementDecl;>;")]
		private java.util.HashMap groupByName;

		// Type of the head declaration, captured once at construction and returned as the content
		// type.
		private net.sf.saxon.type.SchemaType requiredType;

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 125, 114
		})]
		public virtual bool isNillable(int fingerprint)
		{
			// A fingerprint outside the group falls back to the head's nillability rather than
			// reporting false.
			com.weldelia.ee.schema.ElementDecl elementDecl = (com.weldelia.ee.schema.ElementDecl)this.groupByFingerprint.get(fingerprint);
			return (elementDecl != null) ? elementDecl.isNillable() : this.isNillable();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			159, 188, 104, 103,
			103, 113, 113, 123,
			104, 115, 159, 4,
			98, 108
		})]
		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.type.MissingComponentException"
		})]
		public SchemaElementTest(com.weldelia.ee.schema.ElementDecl element)
		{
			// Both maps are sized to the full member count, so abstract members only leave spare
			// capacity; an abstract member is never stored and therefore can never match by name.
			this.head = element;
			java.util.Collection substitutionGroupMembers = element.getSubstitutionGroupMembers();
			this.groupByFingerprint = new net.sf.saxon.z.IntHashMap(substitutionGroupMembers.size());
			this.groupByName = new java.util.HashMap(substitutionGroupMembers.size());
			for (java.util.Iterator iterator = substitutionGroupMembers.iterator(); iterator.hasNext(); )
			{
				com.weldelia.ee.schema.ElementDecl elementDecl = (com.weldelia.ee.schema.ElementDecl)iterator.next();
				if (!elementDecl.isAbstract())
				{
					this.groupByFingerprint.put(elementDecl.getFingerprint(), elementDecl);
					this.groupByName.put(new net.sf.saxon.om.FingerprintedQName("", elementDecl.getTargetNamespace(), elementDecl.getName()), elementDecl);
				}
			}
			// Reading the head's type can throw MissingComponentException, which the constructor
			// declares instead of catching.
			this.requiredType = element.getType();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			119, 103, 104, 162,
			109, 162, 105
		})]
		public static bool matchesAnnotation(net.sf.saxon.type.SchemaType required, net.sf.saxon.type.SchemaType actual, net.sf.saxon.type.TypeHierarchy th)
		{
			// A required type that is xs:anyType, by fingerprint or by identity with the AnyType
			// singleton, accepts any annotation without consulting the type hierarchy.
			int fingerprint = required.getFingerprint();
			if (fingerprint == net.sf.saxon.om.StandardNames.XS_ANY_TYPE || net.sf.saxon.type.AnyType.getInstance().equals(required))
			{
				return true;
			}
			// Only relationship codes 0 and 1 from schemaTypeRelationship count as a match; every
			// other result rejects the annotation.
			int relationship = th.schemaTypeRelationship(required, actual);
			return relationship == 0 || relationship == 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(228)]
		public override bool isNillable()
		{
			return this.head.isNillable();
		}

		[Modifiers(Modifiers.Private | Modifiers.Synthetic)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			73, 106, 130, 155,
			123, 63, 23, 129,
			97
		})]
		private bool matchesElementAt(byte[] nodeKinds, int[] nameCodes, net.sf.saxon.tree.tiny.NodeVectorTree tree, int nodeNr)
		{
			// The low four bits of the node-kind byte hold the kind, and only kind 1, an element,
			// can pass.
			if (((int)nodeKinds[nodeNr] & 15) != 1)
			{
				return false;
			}
			// The mask keeps the low 20 bits of the name code, the fingerprint part; for example a
			// name code of 0x300005 looks up fingerprint 5.
			com.weldelia.ee.schema.ElementDecl elementDecl = (com.weldelia.ee.schema.ElementDecl)this.groupByFingerprint.get(nameCodes[nodeNr] & 1048575);
			try
			{
				// The cast assumes the tree handed to getMatcher is a TinyTree, since nilled state
				// and schema type are read from it by node number.
				net.sf.saxon.tree.tiny.TinyTree tinyTree = (net.sf.saxon.tree.tiny.TinyTree)tree;
				// A node matches only if its name is a group member, it is not nilled unless that
				// member is nillable, and its annotation fits the member's own type rather than
				// the head's type.
				return elementDecl != null && (!tinyTree.isNilled(nodeNr) || elementDecl.isNillable()) && matchesAnnotation(elementDecl.getType(), tinyTree.getSchemaType(nodeNr), elementDecl.getConfiguration().getTypeHierarchy());
			}
			catch (net.sf.saxon.type.MissingComponentException)
			{
			}
			return false;
		}

		public virtual com.weldelia.ee.schema.ElementDecl getElementDeclaration()
		{
			return this.head;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(77)]
		public override net.sf.saxon.type.UType getUType()
		{
			return net.sf.saxon.type.UType.ELEMENT;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			47, 100, 162, 113,
			104, 125, 153, 114,
			159, 8, 97
		})]
		public override bool matches(int nodeKind, net.sf.saxon.om.NodeName name, net.sf.saxon.type.SchemaType annotation)
		{
			bool result;
			// Kind 1 is an element; all other kinds fail before any lookup.
			if (nodeKind != 1)
			{
				result = false;
			}
			else
			{
				try
				{
					net.sf.saxon.type.TypeHierarchy typeHierarchy = this.head.getConfiguration().getTypeHierarchy();
					// A name with a fingerprint uses the fingerprint map, masked to 20 bits as in
					// matchesElementAt; other names fall back to the name-keyed map. Unlike
					// matchesNode, this path has no nilled state to check.
					if (name.hasFingerprint())
					{
						com.weldelia.ee.schema.ElementDecl elementDecl = (com.weldelia.ee.schema.ElementDecl)this.groupByFingerprint.get(name.getFingerprint() & 1048575);
						return elementDecl != null && matchesAnnotation(elementDecl.getType(), annotation, typeHierarchy);
					}
					com.weldelia.ee.schema.ElementDecl elementDecl2 = (com.weldelia.ee.schema.ElementDecl)this.groupByName.get(name);
					return elementDecl2 != null && matchesAnnotation(elementDecl2.getType(), annotation, typeHierarchy);
				}
				catch (net.sf.saxon.type.MissingComponentException)
				{
				}
				result = false;
			}
			return result;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			67, 104, 134, 103,
			103
		})]
		public override java.util.function.IntPredicate getMatcher(net.sf.saxon.tree.tiny.NodeVectorTree tree)
		{
			// An untyped tree cannot hold annotations that satisfy a schema type, so every node is
			// rejected without building a per-node matcher.
			if (!tree.isTyped())
			{
				return net.sf.saxon.z.IntSetPredicate.ALWAYS_FALSE;
			}
			// The kind and name-code arrays are fetched once here and shared by every call to the
			// returned predicate.
			byte[] nodeKinds = tree.getNodeKindArray();
			int[] nameCodes = tree.getNameCodeArray();
			return new SchemaElementTest.ElementMatcher(this, nodeKinds, nameCodes, tree);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			95, 105, 130, 151,
			100, 112, 31, 16,
			161, 97
		})]
		public override bool matchesNode(net.sf.saxon.om.NodeInfo node)
		{
			if (node.getNodeKind() != 1)
			{
				return false;
			}
			// The lookup goes by constructed name, so a node is found only if its namespace and
			// local name equal those of a non-abstract member.
			com.weldelia.ee.schema.ElementDecl elementDecl = (com.weldelia.ee.schema.ElementDecl)this.groupByName.get(net.sf.saxon.om.NameOfNode.makeName(node));
			try
			{
				return elementDecl != null && (!node.isNilled() || elementDecl.isNillable()) && matchesAnnotation(elementDecl.getType(), node.getSchemaType(), elementDecl.getConfiguration().getTypeHierarchy());
			}
			catch (net.sf.saxon.type.MissingComponentException)
			{
			}
			return false;
		}

		public sealed override double getDefaultPriority()
		{
			return 0.0;
		}

		public override int getPrimitiveType()
		{
			return 1;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[Signature("()Ljava/util/Optional<Lnet/sf/saxon/z/IntSet;>;")]
		[LineNumberTable(209)]
		public override java.util.Optional getRequiredNodeNames()
		{
			// Only fingerprints of non-abstract members appear in this set.
			return java.util.Optional.of(this.groupByFingerprint.keySet());
		}

		public override net.sf.saxon.type.SchemaType getContentType()
		{
			return this.requiredType;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(250)]
		public virtual int getHeadFingerprint()
		{
			return this.head.getFingerprint();
		}

		[LineNumberTable(254)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override string toString()
		{
			return new java.lang.StringBuilder().append("schema-element(").append(this.head.getComponentName().getEQName()).append(')').toString();
		}

		[LineNumberTable(262)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		public override int hashCode()
		{
			// Consistent with equals: two tests with the same head share the head's fingerprint.
			return this.head.getFingerprint();
		}

		[LineNumberTable(266)]
		public override bool equals(object other)
		{
			// Equality is identity of the head declaration object, not comparison of names or
			// types.
			return other is SchemaElementTest && ((SchemaElementTest)other).head == this.head;
		}

		[LineNumberTable(283)]
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[]
		{
			"net.sf.saxon.trans.XPathException"
		})]
		public override string generateJavaScriptItemTypeTest(net.sf.saxon.type.ItemType knownToBe, int targetVersion)
		{
			string cannot_generate_JS_code_for_a_SchemaElementTest = "Cannot generate JS code for a SchemaElementTest";
			string code = "SXJS0001";
			// The exception is always thrown, so callers producing JavaScript type tests get error
			// SXJS0001 for any schema-element test.
			java.lang.Throwable.suppressFillInStackTrace();
			throw new net.sf.saxon.trans.XPathException(cannot_generate_JS_code_for_a_SchemaElementTest, code);
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		[LineNumberTable(new byte[]
		{
			160, 183, 105, 104,
			130, 103, 167, 114,
			99, 159, 17, 116,
			109, 142, 112, 62,
			255, 2, 71, 2,
			97, 134
		})]
		[Signature("(Lnet/sf/saxon/om/Item;Lnet/sf/saxon/type/TypeHierarchy;)Ljava/util/Optional<Ljava/lang/String;>;")]
		public override java.util.Optional explainMismatch(net.sf.saxon.om.Item item, net.sf.saxon.type.TypeHierarchy th)
		{
			// The base check reports general mismatches first; the element-specific reasons below
			// are looked for only when it finds none, and the cast to NodeInfo relies on that.
			java.util.Optional optional = base.explainMismatch(item, th);
			if (optional.isPresent())
			{
				return optional;
			}
			net.sf.saxon.om.NodeInfo nodeInfo = (net.sf.saxon.om.NodeInfo)item;
			net.sf.saxon.om.NodeName nodeName = net.sf.saxon.om.NameOfNode.makeName(nodeInfo);
			try
			{
				com.weldelia.ee.schema.ElementDecl elementDecl = (com.weldelia.ee.schema.ElementDecl)this.groupByName.get(nodeName);
				if (elementDecl == null)
				{
					return java.util.Optional.of("The supplied element is not in the substitution group of element " + this.head.getDisplayName());
				}
				if (!matchesAnnotation(elementDecl.getType(), nodeInfo.getSchemaType(), th))
				{
					// An untyped node gets a message about missing validation instead of the type
					// message; any other failing annotation gets the message naming the member's
					// declared type.
					if (nodeInfo.getSchemaType() == net.sf.saxon.type.Untyped.getInstance())
					{
						return java.util.Optional.of("The supplied element has not been schema-validated");
					}
					return java.util.Optional.of("The type annotation of the supplied element (" + elementDecl.getType().getDescription() + ") does not match the type for the global element declaration in the schema");
				}
			}
			catch (net.sf.saxon.type.MissingComponentException)
			{
			}
			// An empty result, including after a MissingComponentException, means no specific
			// reason was found.
			return java.util.Optional.empty();
		}

		[SpecialName]
		private sealed class ElementMatcher : java.util.function.IntPredicate
		{
			internal ElementMatcher(SchemaElementTest outer, byte[] nodeKinds, int[] nameCodes, net.sf.saxon.tree.tiny.NodeVectorTree tree)
			{
				this.outer = outer;
				this.nodeKinds = nodeKinds;
				this.nameCodes = nameCodes;
				this.tree = tree;
			}

			public bool test(int i)
			{
				return this.outer.matchesElementAt(this.nodeKinds, this.nameCodes, this.tree, i);
			}

			[SpecialName]
			public java.util.function.IntPredicate and(java.util.function.IntPredicate predicate)
			{
				// The combinators delegate to the IntPredicate default implementations, so results
				// compose like any other predicate.
				return java.util.function.IntPredicate.defaultAnd(this, predicate);
			}

			[SpecialName]
			public java.util.function.IntPredicate negate()
			{
				return java.util.function.IntPredicate.defaultNegate(this);
			}

			[SpecialName]
			public java.util.function.IntPredicate or(java.util.function.IntPredicate predicate)
			{
				return java.util.function.IntPredicate.defaultOr(this, predicate);
			}

			private readonly SchemaElementTest outer;

			private readonly byte[] nodeKinds;

			private readonly int[] nameCodes;

			private readonly net.sf.saxon.tree.tiny.NodeVectorTree tree;
		}
	}
}
