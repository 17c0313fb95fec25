// Stand-in for the base engine's NodeKindTest: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class NodeKindTest : net.sf.saxon.pattern.NodeTest
	{
		public static readonly net.sf.saxon.pattern.NodeKindTest ATTRIBUTE;

		public static readonly net.sf.saxon.pattern.NodeKindTest COMMENT;

		public static readonly net.sf.saxon.pattern.NodeKindTest DOCUMENT;

		public static readonly net.sf.saxon.pattern.NodeKindTest ELEMENT;

		public static net.sf.saxon.type.ItemType ezk;

		public static object ezl;

		public static object fop;

		public static object glc;

		public static readonly net.sf.saxon.pattern.NodeKindTest NAMESPACE;

		public static readonly net.sf.saxon.pattern.NodeKindTest PROCESSING_INSTRUCTION;

		public static readonly net.sf.saxon.pattern.NodeKindTest TEXT;

		public virtual int getNodeKind()
		{
			throw new net.sf.saxon.trans.XPathException("NodeKindTest.getNodeKind is not available in the engine stand-in");
		}

		public static net.sf.saxon.pattern.NodeTest makeNodeKindTest(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeKindTest.makeNodeKindTest is not available in the engine stand-in");
		}

		public static string toString(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("NodeKindTest.toString is not available in the engine stand-in");
		}
	}
}
