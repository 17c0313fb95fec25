// Stand-in for the base engine's SourceDocument: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class SourceDocument : net.sf.saxon.expr.Expression
	{
		public SourceDocument()
		{
		}

		/// <summary>
		/// Only stores the operands here. Saxon's constructor does more setup.
		/// </summary>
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

		public virtual net.sf.saxon.expr.Expression getBody()
		{
			return bodyOp;
		}

		public virtual string getExportTag()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.getExportTag is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getHref()
		{
			return hrefOp;
		}

		public virtual string getStaticBaseURIString()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.getStaticBaseURIString is not available in the engine stand-in");
		}

		public virtual bool mayCreateNewNodes()
		{
			throw new net.sf.saxon.trans.XPathException("SourceDocument.mayCreateNewNodes is not available in the engine stand-in");
		}

		public virtual void prepareForStreaming()
		{
		}

		/// <summary>
		/// Empty here. Saxon reads the document and evaluates the body with it as context.
		/// </summary>
		public virtual void push(net.sf.saxon.expr.XPathContext context)
		{
		}
	}
}
