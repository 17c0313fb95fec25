// Stand-in for the base engine's SourceDocument: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class SourceDocument : net.sf.saxon.expr.Expression
	{
		public SourceDocument()
		{
		}

		public SourceDocument(net.sf.saxon.expr.Expression expression0, net.sf.saxon.expr.Expression expression1, net.sf.saxon.lib.ParseOptions parseOptions2)
		{
			this.hrefOp = expression0;
			this.bodyOp = expression1;
			this.parseOptions = parseOptions2;
		}

		public global::java.util.Set accumulators;

		public net.sf.saxon.expr.Expression bodyOp;

		public net.sf.saxon.expr.Expression hrefOp;

		public net.sf.saxon.lib.ParseOptions parseOptions;

		public virtual int computeDependencies()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.computeDependencies is not available in the engine stand-in");
		}

		protected internal virtual int computeSpecialProperties()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.computeSpecialProperties is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression copy(net.sf.saxon.expr.parser.RebindingMap rebindings)
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.copy is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getBody()
		{
			return bodyOp;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.getConfiguration is not available in the engine stand-in");
		}

		public virtual string getExportTag()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.getExportTag is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getHref()
		{
			return hrefOp;
		}

		public virtual net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.getPackageData is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RetainedStaticContext getRetainedStaticContext()
		{
			return base.getRetainedStaticContext();
		}

		public virtual string getStaticBaseURIString()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.getStaticBaseURIString is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.SequenceIterator iterate(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.iterate is not available in the engine stand-in");
		}

		public virtual bool mayCreateNewNodes()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.mayCreateNewNodes is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression optimize(net.sf.saxon.expr.parser.ExpressionVisitor visitor, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemType)
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.optimize is not available in the engine stand-in");
		}

		public virtual void prepareForStreaming()
		{
		}

		public virtual void push(net.sf.saxon.expr.XPathContext context)
		{
		}
	}
}
