// Stand-in for the base engine's TinyBuilder: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class TinyBuilder : net.sf.saxon.@event.Builder, net.sf.saxon.@event.Receiver
	{
		private string systemId;

		public virtual string getSystemId()
		{
			return systemId;
		}

		public virtual void setUnparsedEntity(string name, string systemID, string publicID)
		{
		}

		public virtual bool usesTypeAnnotations()
		{
			return true;
		}

		public TinyBuilder()
		{
		}

		public TinyBuilder(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
		}

		public virtual void attribute(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SimpleType simpleType1, global::java.lang.CharSequence charSequence2, net.sf.saxon.expr.parser.Location arg3, int arg4)
		{
		}

		public virtual void characters(global::java.lang.CharSequence charSequence0, net.sf.saxon.expr.parser.Location location1, int arg2)
		{
		}

		public virtual void close()
		{
		}

		public virtual void comment(global::java.lang.CharSequence charSequence0, net.sf.saxon.expr.parser.Location location1, int arg2)
		{
		}

		public virtual void endDocument()
		{
		}

		public virtual void endElement()
		{
		}

		public virtual net.sf.saxon.@event.BuilderMonitor getBuilderMonitor()
		{
			throw new net.sf.saxon.trans.XPathException("TinyBuilder.getBuilderMonitor is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.NodeInfo getCurrentRoot()
		{
			throw new net.sf.saxon.trans.XPathException("TinyBuilder.getCurrentRoot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.tiny.TinyNodeImpl getLastCompletedElement()
		{
			throw new net.sf.saxon.trans.XPathException("TinyBuilder.getLastCompletedElement is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.tree.tiny.TinyTree getTree()
		{
			throw new net.sf.saxon.trans.XPathException("TinyBuilder.getTree is not available in the engine stand-in");
		}

		public virtual void @namespace(net.sf.saxon.om.NamespaceBindingSet arg0, int arg1)
		{
		}

		public virtual void open()
		{
		}

		public virtual void processingInstruction(string arg0, global::java.lang.CharSequence charSequence1, net.sf.saxon.expr.parser.Location location2, int arg3)
		{
		}

		private object baseURI;

		public virtual void setBaseURI(object arg0)
		{
			this.baseURI = arg0;
		}

		private bool lineNumbering;

		public virtual void setLineNumbering(bool arg0)
		{
			this.lineNumbering = arg0;
		}

		private net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration;

		public virtual void setPipelineConfiguration(net.sf.saxon.@event.PipelineConfiguration pipelineConfiguration0)
		{
			this.pipelineConfiguration = pipelineConfiguration0;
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

		public virtual void setSystemId(string arg0)
		{
			systemId = arg0;
		}

		private bool timing;

		public virtual void setTiming(bool arg0)
		{
			this.timing = arg0;
		}

		public virtual void startContent()
		{
		}

		public virtual void startDocument(int arg0)
		{
		}

		public virtual void startElement(net.sf.saxon.om.NodeName nodeName0, net.sf.saxon.type.SchemaType schemaType1, net.sf.saxon.expr.parser.Location arg2, int arg3)
		{
		}
	}
}
