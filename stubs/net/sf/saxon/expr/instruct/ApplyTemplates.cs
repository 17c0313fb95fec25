// Stand-in for the base engine's ApplyTemplates: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class ApplyTemplates : net.sf.saxon.expr.instruct.Instruction
	{
		protected internal virtual global::net.sf.saxon.expr.instruct.TailCall apply(global::net.sf.saxon.expr.XPathContext context, bool returnTailCall)
		{
			throw new net.sf.saxon.trans.XPathException("ApplyTemplates.apply is not available in the engine stand-in");
		}

		public ApplyTemplates()
		{
		}

		public ApplyTemplates(global::System.Runtime.Serialization.SerializationInfo serializationInfo0, global::System.Runtime.Serialization.StreamingContext streamingContext1)
		{
		}

		public net.sf.saxon.expr.instruct.WithParam[] actualParams;

		public net.sf.saxon.trans.Mode mode;

		public net.sf.saxon.expr.Expression select;

		public net.sf.saxon.expr.instruct.WithParam[] tunnelParams;

		public bool useCurrentMode;

		public bool useTailRecursion_;

		public bool implicitSelect;

		public net.sf.saxon.expr.Expression threads;

		public ApplyTemplates(net.sf.saxon.expr.Expression select, bool useCurrentMode, bool useTailRecursion, bool implicitSelect, net.sf.saxon.trans.Mode mode, net.sf.saxon.expr.Expression threads)
		{
			this.select = select;
			this.useCurrentMode = useCurrentMode;
			this.useTailRecursion_ = useTailRecursion;
			this.implicitSelect = implicitSelect;
			this.mode = mode;
			this.threads = threads;
		}

		public static void __clinit()
		{
		}

		protected internal virtual void explainStreaming(net.sf.saxon.trace.ExpressionPresenter @out)
		{
		}

		public virtual net.sf.saxon.expr.instruct.WithParam[] getActualParams()
		{
			return actualParams;
		}

		public virtual int getBindingSlot()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyTemplates.getBindingSlot is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.PreparedStylesheet getExecutable()
		{
			throw new net.sf.saxon.trans.XPathException("ApplyTemplates.getExecutable is not available in the engine stand-in");
		}

		public override global::com.weldelia.ee.bytecode.ExpressionCompiler getExpressionCompiler()
		{
			return null;
		}

		public override net.sf.saxon.expr.parser.Location getLocation()
		{
			return base.getLocation();
		}

		public override int getLocationId()
		{
			return base.getLocationId();
		}

		public virtual void init(net.sf.saxon.expr.Expression select, bool useCurrentMode, bool useTailRecursion, net.sf.saxon.trans.Mode mode)
		{
			this.select = select;
			this.useCurrentMode = useCurrentMode;
			this.useTailRecursion_ = useTailRecursion;
			this.mode = mode;
		}

		public virtual void setActualParameters(net.sf.saxon.expr.instruct.WithParam[] actualParams, net.sf.saxon.expr.instruct.WithParam[] tunnelParams)
		{
			this.actualParams = actualParams;
			this.tunnelParams = tunnelParams;
		}

		public virtual net.sf.saxon.trans.Mode getMode()
		{
			return mode;
		}

		public virtual net.sf.saxon.expr.Expression getNumberOfThreadsExpression()
		{
			return threads;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return select;
		}

		public virtual net.sf.saxon.expr.Component.M getTargetMode(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("ApplyTemplates.getTargetMode is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.WithParam[] getTunnelParams()
		{
			return tunnelParams;
		}

		public virtual bool isImplicitSelect()
		{
			return implicitSelect;
		}

		public virtual bool usesCurrentMode()
		{
			return useCurrentMode;
		}

		public virtual bool useTailRecursion()
		{
			return useTailRecursion_;
		}
	}
}
