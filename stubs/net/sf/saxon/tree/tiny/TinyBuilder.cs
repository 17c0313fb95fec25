// Stand-in for the base engine's TinyBuilder: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyBuilder : net.sf.saxon.@event.Builder, net.sf.saxon.@event.Receiver
	{
		public override bool usesTypeAnnotations()
		{
			return true;
		}

		public TinyBuilder()
		{
		}

		public TinyBuilder(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			setPipelineConfiguration(pipelineConfiguration0);
		}

		// The tree being built, the node events go into, and the last element ended.
		private TinyTree tree;

		private TinyNodeImpl current;

		private TinyNodeImpl lastCompletedElement;

		private TinyNodeImpl add(TinyNodeImpl node)
		{
			if (tree == null)
			{
				// A tree may start with an element, without a document node.
				tree = new TinyTree(getPipelineConfiguration() == null ? null : getPipelineConfiguration().getConfiguration());
				tree.setSystemId(getSystemId());
			}
			node.tree = tree;
			node.order = tree.nextOrder++;
			if (node.kind == net.sf.saxon.type.Type.ATTRIBUTE)
			{
				node.nodeNr = current.attributes.size();
				node.parent = current;
				current.attributes.add(node);
				return node;
			}
			node.nodeNr = tree.nodes.size();
			tree.nodes.add(node);
			if (current != null)
			{
				node.parent = current;
				current.children.add(node);
			}
			return node;
		}

		public override void attribute(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SimpleType simpleType1, global::java.lang.CharSequence charSequence2, net.sf.saxon.expr.parser.Location arg3, int arg4)
		{
			TinyNodeImpl att = add(new TinyNodeImpl(tree, net.sf.saxon.type.Type.ATTRIBUTE, nodeName0, charSequence2 == null ? "" : charSequence2.toString()));
			att.type = simpleType1 ?? (net.sf.saxon.type.SchemaType)net.sf.saxon.type.BuiltInAtomicType.UNTYPED_ATOMIC;
			att.properties = arg4;
		}

		public override void characters(global::java.lang.CharSequence charSequence0, net.sf.saxon.expr.parser.Location location1, int arg2)
		{
			string text = charSequence0.toString();
			if (text.Length == 0)
			{
				return;
			}
			// Adjacent text joins into one text node.
			TinyNodeImpl last = current == null || current.children.isEmpty() ? null : (TinyNodeImpl)current.children.get(current.children.size() - 1);
			if (last != null && last.kind == net.sf.saxon.type.Type.TEXT)
			{
				last.value += text;
			}
			else
			{
				add(new TinyNodeImpl(tree, net.sf.saxon.type.Type.TEXT, null, text));
			}
		}

		public override void comment(global::java.lang.CharSequence charSequence0, net.sf.saxon.expr.parser.Location location1, int arg2)
		{
			add(new TinyNodeImpl(tree, net.sf.saxon.type.Type.COMMENT, null, charSequence0.toString()));
		}

		public override void endDocument()
		{
			current = current == null ? null : current.parent;
		}

		public override void endElement()
		{
			lastCompletedElement = current;
			current = current.parent;
		}

		/// <summary>
		/// Throws here, unlike Saxon, whose TinyBuilder returns a monitor for the tree being built.
		/// </summary>
		public virtual net.sf.saxon.@event.BuilderMonitor getBuilderMonitor()
		{
			throw new net.sf.saxon.trans.XPathException("TinyBuilder.getBuilderMonitor is not available in the engine stand-in");
		}

		public override net.sf.saxon.om.NodeInfo getCurrentRoot()
		{
			return tree == null ? null : tree.getRootNode();
		}

		public virtual net.sf.saxon.tree.tiny.TinyNodeImpl getLastCompletedElement()
		{
			return lastCompletedElement;
		}

		public virtual net.sf.saxon.tree.tiny.TinyTree getTree()
		{
			return tree;
		}

		public override void @namespace(net.sf.saxon.om.NamespaceBindingSet arg0, int arg1)
		{
			global::java.util.Iterator bindings = arg0.iterator();
			while (bindings.hasNext())
			{
				object binding = bindings.next();
				if (!current.namespaces.contains(binding))
				{
					current.namespaces.add(binding);
				}
			}
		}

		public override void open()
		{
			// Each open starts a new tree.
			tree = null;
			current = null;
		}

		public override void processingInstruction(string arg0, global::java.lang.CharSequence charSequence1, net.sf.saxon.expr.parser.Location location2, int arg3)
		{
			add(new TinyNodeImpl(tree, net.sf.saxon.type.Type.PROCESSING_INSTRUCTION, new net.sf.saxon.om.NoNamespaceName(arg0), charSequence1.toString()));
		}

		private bool lineNumbering;

		/// <summary>
		/// The flag is kept but nothing reads it, so nodes report line -1 even when it is set,
		/// unlike Saxon.
		/// </summary>
		public virtual void setLineNumbering(bool arg0)
		{
			this.lineNumbering = arg0;
		}

		private int[] sizeParameters;

		public virtual void setSizeParameters(int[] int32s0)
		{
			this.sizeParameters = int32s0;
		}

		private object statistics;

		public virtual void setStatistics(object statistics0)
		{
			this.statistics = statistics0;
		}

		public override void setSystemId(string arg0)
		{
			base.setSystemId(arg0);
			if (tree != null)
			{
				tree.setSystemId(arg0);
			}
		}

		public override void startDocument(int arg0)
		{
			tree = new TinyTree(getPipelineConfiguration() == null ? null : getPipelineConfiguration().getConfiguration());
			tree.setSystemId(getSystemId());
			current = add(new TinyDocumentImpl(tree));
		}

		public override void startElement(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SchemaType schemaType1, net.sf.saxon.expr.parser.Location arg2, int arg3)
		{
			TinyNodeImpl element = add(new TinyElementImpl(tree, nodeName0));
			element.type = schemaType1 ?? net.sf.saxon.type.Untyped.getInstance();
			element.properties = arg3;
			current = element;
		}
	}
}
