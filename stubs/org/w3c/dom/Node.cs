// Stand-in for the Java class library's org.w3c.dom.Node: the members and node-type constants these files use.
namespace org.w3c.dom
{
	public interface Node
	{
		short getNodeType();

		string getNodeName();

		string getNamespaceURI();

		string getLocalName();

		string getNodeValue();

		Node getParentNode();

		public static class __Fields
		{
			public const short ELEMENT_NODE = 1;
			public const short ATTRIBUTE_NODE = 2;
			public const short TEXT_NODE = 3;
			public const short CDATA_SECTION_NODE = 4;
			public const short PROCESSING_INSTRUCTION_NODE = 7;
			public const short COMMENT_NODE = 8;
			public const short DOCUMENT_NODE = 9;
			public const short DOCUMENT_FRAGMENT_NODE = 11;
		}
	}
}
