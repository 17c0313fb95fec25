// Stand-in for the base engine's LinkedTreeBuilder: builds a linked tree from events, making its
// elements and text nodes through its node factory (plain ones when none is set).
namespace net.sf.saxon.tree.linked
{
	public class LinkedTreeBuilder : net.sf.saxon.@event.Builder
	{
		public LinkedTreeBuilder()
		{
		}

		public LinkedTreeBuilder(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			base.setPipelineConfiguration(pipelineConfiguration0);
		}

		private DocumentImpl root;

		private NodeImpl current;

		private int sequence;

		private readonly global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();

		// The start tag, held until startContent.
		private net.sf.saxon.om.NodeName elementName;

		private net.sf.saxon.type.SchemaType elementType;

		private net.sf.saxon.expr.parser.Location elementLocation;

		private net.sf.saxon.tree.util.AttributeCollectionImpl attributes;

		private readonly global::System.Collections.Generic.List<net.sf.saxon.om.NamespaceBinding> namespaces = new global::System.Collections.Generic.List<net.sf.saxon.om.NamespaceBinding>();

		public override net.sf.saxon.tree.linked.DocumentImpl getCurrentRoot()
		{
			return root;
		}

		private bool lineNumbering;

		public virtual void setLineNumbering(bool arg0)
		{
			this.lineNumbering = arg0;
		}

		private object nodeFactory;

		public virtual void setNodeFactory(object arg0)
		{
			this.nodeFactory = arg0;
		}

		private string systemId;

		public override void setSystemId(string systemId)
		{
			this.systemId = systemId;
		}

		public override string getSystemId()
		{
			return systemId;
		}

		public override void open()
		{
			root = null;
			current = null;
		}

		private void addChild(NodeImpl node)
		{
			node.parent = current;
			current.children.add(node);
		}

		private void flush()
		{
			if (text.Length > 0)
			{
				string content = text.ToString();
				text.Clear();
				TextImpl node = nodeFactory == null ? new TextImpl(content) : ((NodeFactory)nodeFactory).makeTextNode(current, global::java.lang.CharSequence.Cast(content));
				addChild(node);
			}
		}

		public override void startDocument(int properties)
		{
			root = new DocumentImpl();
			root.setConfiguration(getPipelineConfiguration().getConfiguration());
			root.setSystemId(systemId);
			current = root;
		}

		public override void endDocument()
		{
			flush();
		}

		public override void startElement(net.sf.saxon.om.NodeName elemName, net.sf.saxon.type.SchemaType typeCode, net.sf.saxon.expr.parser.Location location, int properties)
		{
			if (current == null)
			{
				// An element with no document around it still has one, so that it reaches its
				// configuration.
				startDocument(0);
			}
			flush();
			elementName = elemName;
			elementType = typeCode;
			elementLocation = location;
			attributes = new net.sf.saxon.tree.util.AttributeCollectionImpl(getPipelineConfiguration().getConfiguration());
			namespaces.Clear();
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet namespaceBindings, int properties)
		{
			for (global::java.util.Iterator it = namespaceBindings.iterator(); it.hasNext();)
			{
				namespaces.Add((net.sf.saxon.om.NamespaceBinding)it.next());
			}
		}

		public override void attribute(net.sf.saxon.om.NodeName attName, net.sf.saxon.type.SimpleType typeCode, global::java.lang.CharSequence value, net.sf.saxon.expr.parser.Location location, int properties)
		{
			attributes.addAttribute(attName, typeCode, value.toString(), location, properties);
		}

		// The element is made, with line numbers only when numbering is on.
		public override void startContent()
		{
			net.sf.saxon.expr.parser.Location location = elementLocation ?? net.sf.saxon.expr.parser.ExplicitLocation.UNKNOWN_LOCATION;
			string elementSystemId = location.getSystemId() ?? systemId;
			location = new net.sf.saxon.expr.parser.ExplicitLocation(elementSystemId, lineNumbering ? location.getLineNumber() : -1, lineNumbering ? location.getColumnNumber() : -1);
			ElementImpl element;
			if (nodeFactory == null)
			{
				element = new ElementImpl();
				element.setNamespaceDeclarations(namespaces.ToArray(), namespaces.Count);
				element.initialise(elementName, elementType, attributes, current, sequence++);
				element.setLocation(location.getSystemId(), location.getLineNumber(), location.getColumnNumber());
			}
			else
			{
				element = ((NodeFactory)nodeFactory).makeElementNode(current, elementName, elementType, false, attributes, namespaces.ToArray(), namespaces.Count, getPipelineConfiguration(), location, sequence++);
			}
			addChild(element);
			current = element;
		}

		public override void endElement()
		{
			flush();
			current = current.parent;
		}

		public override void characters(global::java.lang.CharSequence chars, net.sf.saxon.expr.parser.Location location, int properties)
		{
			text.Append(chars.toString());
		}

		public override void comment(global::java.lang.CharSequence content, net.sf.saxon.expr.parser.Location location, int properties)
		{
			flush();
			addChild(new CommentImpl(content.toString()));
		}

		public override void processingInstruction(string name, global::java.lang.CharSequence data, net.sf.saxon.expr.parser.Location location, int properties)
		{
			flush();
			addChild(new ProcInstImpl(name, data.toString()));
		}
	}
}
