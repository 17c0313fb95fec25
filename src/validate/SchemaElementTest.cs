/*
 * Tests nodes against a head element declaration and the non-abstract declarations among its
 * substitution group members. The constructor indexes those members by fingerprint and by
 * namespace-plus-local-name. Each matches overload looks up the node's name in the index, then
 * checks its type annotation against the declared type through matchesAnnotation. Equality and
 * hashing depend only on the head.
 */
using System;
using System.Runtime.Serialization;
using com.weldelia.schema;
using net.sf.saxon;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.tiny;
using net.sf.saxon.type;
using net.sf.saxon.z;
using IKVM.Attributes;
using Runtime = IKVM.Runtime;


namespace com.weldelia.validate
{
	[Implements(new string[]
	{
		"net.sf.saxon.pattern.SchemaNodeTest"
	})]
	[Serializable]
	public class SchemaElementTest : NodeTest, SchemaNodeTest
	{
		// Uses the indexed member for this fingerprint; an unknown fingerprint falls back to the
		// head declaration's nillability.
		public virtual bool isNillable(int fingerprint)
		{
			ElementDecl elementDecl = (ElementDecl)this.groupByFingerprint.get(fingerprint);
			return elementDecl != null ? elementDecl.isNillable() : this.isNillable();
		}

		public SchemaElementTest(ElementDecl element)
		{
			this.config = element.getConfiguration();
			this.head = element;
			java.util.Set substitutionGroupMembers = element.getSubstitutionGroupMembers();
			this.groupByFingerprint = new IntHashMap(substitutionGroupMembers.size());
			this.groupByName = new java.util.HashMap(substitutionGroupMembers.size());
			java.util.Iterator iterator = substitutionGroupMembers.iterator();
			while (iterator.hasNext())
			{
				ElementDecl elementDecl = (ElementDecl)iterator.next();
				if (!elementDecl.isAbstract())
				{
					this.groupByFingerprint.put(elementDecl.getFingerprint(), elementDecl);
					// Keys use an empty prefix plus target namespace and local name; matches looks
					// names up here when they carry no fingerprint.
					this.groupByName.put(new FingerprintedQName("", elementDecl.getTargetNamespace(), elementDecl.getName()), elementDecl);
				}
			}
		}

		// True when required has fingerprint 572 or equals AnyType's instance. Otherwise, walks
		// actual up its base-type chain looking for a type equal to required. A null actual, or a
		// chain that ends without a match, gives false.
		public static bool matchesAnnotation(SchemaType required, SchemaType actual)
		{
			int fingerprint = required.getFingerprint();
			if (fingerprint == 572)
			{
				return true;
			}
			if (AnyType.getInstance().Equals(required))
			{
				return true;
			}
			while (actual != null)
			{
				if (actual.Equals(required))
				{
					return true;
				}
				actual = actual.getBaseType();
			}
			return false;
		}

		public override bool isNillable()
		{
			return this.head.isNillable();
		}

		public virtual ElementDecl getElementDeclaration()
		{
			return this.head;
		}

		public override bool matches(int nodeKind, NodeName name, int annotation)
		{
			if (nodeKind != 1)
			{
				return false;
			}
			ElementDecl elementDecl;
			if (name.hasFingerprint())
			{
				// Masking with 1048575 keeps only the low 20 bits of the fingerprint before the
				// lookup.
				elementDecl = (ElementDecl)this.groupByFingerprint.get(name.getFingerprint() & 1048575);
				return elementDecl != null && SchemaElementTest.matchesAnnotation(elementDecl.getType(), this.config.getSchemaType(annotation));
			}
			// Names without a fingerprint use the name-keyed map. This overload receives no nilled
			// state, so only the name and the type annotation are checked.
			elementDecl = (ElementDecl)this.groupByName.get(name);
			return elementDecl != null && SchemaElementTest.matchesAnnotation(elementDecl.getType(), this.config.getSchemaType(annotation));
		}

		public override bool matches(TinyTree tree, int nodeNr)
		{
			if (tree.getNodeKind(nodeNr) != 1)
			{
				return false;
			}
			ElementDecl elementDecl = (ElementDecl)this.groupByFingerprint.get(tree.getNameCode(nodeNr) & 1048575);
			// A nilled node passes only if its matching declaration is nillable. The annotation
			// number is turned into a schema type through the configuration.
			return elementDecl != null && (!tree.isNilled(nodeNr) || elementDecl.isNillable()) && SchemaElementTest.matchesAnnotation(elementDecl.getType(), this.config.getSchemaType(tree.getTypeAnnotation(nodeNr)));
		}

		public override bool matches(NodeInfo node)
		{
			if (node.getNodeKind() != 1)
			{
				return false;
			}
			ElementDecl elementDecl = (ElementDecl)this.groupByFingerprint.get(node.getFingerprint() & 1048575);
			return elementDecl != null && (!node.isNilled() || elementDecl.isNillable()) && SchemaElementTest.matchesAnnotation(elementDecl.getType(), node.getSchemaType());
		}

		public sealed override double getDefaultPriority()
		{
			return 0.0;
		}

		public override int getPrimitiveType()
		{
			return 1;
		}

		public override int getNodeKindMask()
		{
			return 2;
		}

		public override IntSet getRequiredNodeNames()
		{
			// Holds the fingerprints of the indexed non-abstract members only, so it is empty if
			// every member is abstract.
			return this.groupByFingerprint.keySet();
		}

		public override SchemaType getContentType()
		{
			return this.head.getType();
		}

		public virtual int getHeadFingerprint()
		{
			return this.head.getFingerprint();
		}

		public override void visitNamedSchemaComponents(SchemaComponentVisitor visitor)
		{
			visitor.visitSchemaComponent(this.head);
		}

		public override string ToString()
		{
			return new java.lang.StringBuilder().append("schema-element(").append(this.head.getDisplayName()).append(')').ToString();
		}

		public override int GetHashCode()
		{
			// Uses the head's fingerprint, which agrees with Equals comparing head declarations by
			// reference.
			return this.head.getFingerprint();
		}

		public override bool Equals(object other)
		{
			return other is SchemaElementTest && ((SchemaElementTest)other).head == this.head;
		}

		[HideFromJava]
		protected SchemaElementTest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		private Configuration config;

		private ElementDecl head;

		[Signature("Lnet/sf/saxon/z/IntHashMap<Lcom/weldelia/schema/ElementDecl;>;")]
		private IntHashMap groupByFingerprint;

		[Signature("Ljava/util/HashMap<Lnet/sf/saxon/om/NodeName;Lcom/weldelia/schema/ElementDecl;>;")]
		private java.util.HashMap groupByName;
	}
}
