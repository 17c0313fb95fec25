// Stand-in for the base engine's NodeKindTest: the test that a node is of one kind.
namespace net.sf.saxon.pattern
{
	public class NodeKindTest : net.sf.saxon.pattern.NodeTest
	{
		private readonly int kind;

		private NodeKindTest(int kind)
		{
			this.kind = kind;
		}

		public static readonly net.sf.saxon.pattern.NodeKindTest ATTRIBUTE = new NodeKindTest(net.sf.saxon.type.Type.ATTRIBUTE);

		public static readonly net.sf.saxon.pattern.NodeKindTest COMMENT = new NodeKindTest(net.sf.saxon.type.Type.COMMENT);

		public static readonly net.sf.saxon.pattern.NodeKindTest DOCUMENT = new NodeKindTest(net.sf.saxon.type.Type.DOCUMENT);

		public static readonly net.sf.saxon.pattern.NodeKindTest ELEMENT = new NodeKindTest(net.sf.saxon.type.Type.ELEMENT);

		public static net.sf.saxon.type.ItemType ezk;

		public static object glc;

		public static readonly net.sf.saxon.pattern.NodeKindTest NAMESPACE = new NodeKindTest(net.sf.saxon.type.Type.NAMESPACE);

		public static readonly net.sf.saxon.pattern.NodeKindTest PROCESSING_INSTRUCTION = new NodeKindTest(net.sf.saxon.type.Type.PROCESSING_INSTRUCTION);

		public static readonly net.sf.saxon.pattern.NodeKindTest TEXT = new NodeKindTest(net.sf.saxon.type.Type.TEXT);

		public virtual int getNodeKind()
		{
			return kind;
		}

		// The test for a kind; for any kind of node, the test that every node passes.
		public static net.sf.saxon.pattern.NodeTest makeNodeKindTest(int arg0)
		{
			foreach (NodeKindTest test in new NodeKindTest[] { ELEMENT, ATTRIBUTE, TEXT, COMMENT, PROCESSING_INSTRUCTION, DOCUMENT, NAMESPACE })
			{
				if (test.kind == arg0)
				{
					return test;
				}
			}
			// Every kind not listed gives the any-node test here; Saxon throws for an unknown
			// kind.
			return AnyNodeTest.getInstance();
		}

		public override bool matches(int nodeKind, net.sf.saxon.om.NodeName name, net.sf.saxon.type.SchemaType annotation)
		{
			return nodeKind == kind;
		}

		public override bool matchesNode(net.sf.saxon.om.NodeInfo node)
		{
			return node.getNodeKind() == kind;
		}

		public override net.sf.saxon.type.UType getUType()
		{
			return uTypeOf(kind);
		}

		// The kinds of node are the seven lowest bits of a UType: document, element, attribute, text,
		// then comment, processing instruction and namespace.
		internal static net.sf.saxon.type.UType uTypeOf(int kind)
		{
			switch (kind)
			{
				case net.sf.saxon.type.Type.DOCUMENT:
					return net.sf.saxon.type.UType.DOCUMENT;
				case net.sf.saxon.type.Type.ELEMENT:
					return net.sf.saxon.type.UType.ELEMENT;
				case net.sf.saxon.type.Type.ATTRIBUTE:
					return net.sf.saxon.type.UType.ATTRIBUTE;
				case net.sf.saxon.type.Type.TEXT:
					return net.sf.saxon.type.UType.TEXT;
				case net.sf.saxon.type.Type.COMMENT:
					return new net.sf.saxon.type.UType(1 << 4);
				case net.sf.saxon.type.Type.PROCESSING_INSTRUCTION:
					return new net.sf.saxon.type.UType(1 << 5);
				case net.sf.saxon.type.Type.NAMESPACE:
					return new net.sf.saxon.type.UType(1 << 6);
				default:
					return net.sf.saxon.type.UType.ANY_NODE;
			}
		}

		public static string toString(int arg0)
		{
			// Saxon returns the kind's test as text; this stub throws.
			throw new net.sf.saxon.trans.XPathException("NodeKindTest.toString is not available in the engine stand-in");
		}
	}
}
