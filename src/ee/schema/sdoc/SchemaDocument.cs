/*
 * Wraps a parsed schema document tree and classifies it by the first element node found from the
 * root. The document counts as a source schema when that node is an XSDSchema, which also supplies
 * the target namespace, and as a compiled schema when that node is in the schema component model
 * namespace.
 */
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.tree.iter;

namespace com.weldelia.ee.schema.sdoc
{
	public class SchemaDocument : java.lang.Object
	{
		private TreeInfo document;

		public SchemaDocument(TreeInfo doc)
		{
			document = doc;
		}

		public virtual bool isCompiledSchemaDocument()
		{
			NodeInfo rootNode = document.getRootNode();
			AxisIterator val = rootNode.iterateAxis((byte)3, NodeKindTest.makeNodeKindTest(1));
			NodeInfo nodeInfo = val.next();
			return nodeInfo.getURI() == "http://ns.weldelia.com/schema-component-model";
		}

		public virtual TreeInfo getDocument()
		{
			return document;
		}

		public virtual string getTargetNamespace()
		{
			XSDSchema xSDSchema = getXSDSchema();
			// Returns null when the document is not a source schema document.
			return (xSDSchema == null) ? null : xSDSchema.getTargetNamespace();
		}

		public virtual XSDSchema getXSDSchema()
		{
			NodeInfo rootNode = document.getRootNode();
			AxisIterator val = rootNode.iterateAxis((byte)3, NodeKindTest.makeNodeKindTest(1));
			NodeInfo nodeInfo = val.next();
			return nodeInfo as XSDSchema;
		}

		public virtual bool isSourceSchemaDocument()
		{
			return getXSDSchema() != null;
		}
	}
}
