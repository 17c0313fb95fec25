// Stand-in for the base engine's ExpressionVisitor: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class ExpressionVisitor : java.lang.Object
	{
		private net.sf.saxon.Configuration configuration;

		public ExpressionVisitor()
		{
		}

		public ExpressionVisitor(net.sf.saxon.Configuration configuration0)
		{
			this.configuration = configuration0;
		}

		public virtual net.sf.saxon.Configuration getConfiguration()
		{
			return configuration;
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			return executable;
		}

		public virtual net.sf.saxon.expr.StaticContext getStaticContext()
		{
			return staticContext as net.sf.saxon.expr.StaticContext;
		}

		public virtual bool isLoopingSubexpression(net.sf.saxon.expr.LetExpression letExpression0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionVisitor.isLoopingSubexpression is not available in the engine stand-in");
		}

		public virtual bool isOptimizeForStreaming()
		{
			return optimizeForStreaming;
		}

		public static net.sf.saxon.expr.parser.ExpressionVisitor make(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionVisitor.make is not available in the engine stand-in");
		}

		public static net.sf.saxon.expr.parser.ExpressionVisitor make(object arg0, net.sf.saxon.expr.instruct.Executable executable1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionVisitor.make is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression optimize(object arg0, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionVisitor.optimize is not available in the engine stand-in");
		}

		public virtual void resetStaticProperties()
		{
		}

		private net.sf.saxon.expr.instruct.Executable executable;

		public virtual void setExecutable(net.sf.saxon.expr.instruct.Executable executable0)
		{
			this.executable = executable0;
		}

		private bool optimizeForStreaming;

		public virtual void setOptimizeForStreaming(bool arg0)
		{
			this.optimizeForStreaming = arg0;
		}

		private object staticContext;

		public virtual void setStaticContext(object arg0)
		{
			this.staticContext = arg0;
		}

		public virtual net.sf.saxon.expr.Expression simplify(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionVisitor.simplify is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression typeCheck(object arg0, net.sf.saxon.expr.parser.ContextItemStaticInfo contextItemStaticInfo1)
		{
			throw new net.sf.saxon.trans.XPathException("ExpressionVisitor.typeCheck is not available in the engine stand-in");
		}

		public class ContextItemType : net.sf.saxon.expr.parser.ContextItemStaticInfo
		{
			public ContextItemType()
			{
			}

			/// <summary>
			/// Ignores both arguments, so getItemType gives null, unlike the engine, which keeps
			/// the item type.
			/// </summary>
			public ContextItemType(object arg0, bool arg1)
			{
			}
		}
	}
}
