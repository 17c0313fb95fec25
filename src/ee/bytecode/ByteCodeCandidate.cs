using System;
using com.weldelia.ee.bytecode.util;
using java.lang;
using net.sf.saxon;
using net.sf.saxon.expr;
using net.sf.saxon.expr.instruct;
using net.sf.saxon.expr.parser;
using net.sf.saxon.om;
using net.sf.saxon.pattern;
using net.sf.saxon.trace;
using net.sf.saxon.trans;
using net.sf.saxon.type;
using net.sf.saxon.value;

namespace com.weldelia.ee.bytecode
{
	/// <summary>
	/// Wraps a child expression and delegates every evaluation to it. After enough calls, it
	/// delegates to a bytecode-compiled version of the child instead.
	/// </summary>
	public class ByteCodeCandidate : UnaryExpression, TailCallReturner
	{
		public static int GENERATED_COUNTER = 0;

		public static long GENERATION_TIMER = 0;

		private string objectName;

		private long countDown = 100;

		private ExpressionOwner owner;

		private NamespaceResolver namespaceResolver = null;

		private Expression compiledExpression = null;

		private int id;

		private ByteCodeMonitor byteCodeMonitor;

		private static int nextId = 0;

		private int requiredEvaluationModes;

		public int compiledMode;

		// a print/debug identifier
		// A count down is used to determine when to start compiling the expression
		// The owner of this expression (an Instruction)
		// The namespaces known statically by the stylesheet/query
		// The byte code expression that we will use instead of the static expression,
		// only if compilation succeeds.
		// This is used to identify the expression when we want to replace it; we want to wait until the compiledExpression expression is
		// compiled before we replace it.
		// A possible ByteCodeMonitor
		// Used to generate unique ids
		// Required evaluation modes, e.g. BYTE_CODE_EVALUATE | BYTE_CODE_ITERATE These are combined with or passed around depending
		// on the type of expression... e.g. if the object is an instruction, doesn't match the requiredEvaluationModes, etc.
		public ByteCodeCandidate(ExpressionOwner owner, Expression child, string objectName, int requiredEvaluationModes)
			: base(child)
		{
			// 100 is just a number I made up... It should probably be dependent on the size of
			// the expression... e.g. for big things that will take a while to execute anyways, we don't really have to kick off
			// a compilation immediately.
			this.owner = owner;
			this.objectName = objectName;
			this.id = nextId++;
			this.requiredEvaluationModes = requiredEvaluationModes;
		}

		public virtual void setByteCodeMonitor(ByteCodeMonitor monitor)
		{
			this.byteCodeMonitor = monitor;
		}

		/// <summary>
		/// Returns compiledExpression if it is set, and otherwise the child. It may compile compiledExpression first.
		/// </summary>
		private Expression targetExpression(XPathContext context, int evaluationMode)
		{
			if (compiledExpression != null)
			{
				return compiledExpression;
			}
			// Early evaluation neither compiles nor uses up the countdown.
			if (context is EarlyEvaluationContext)
			{
				// we get called during static preevaluation of an instruction such as xsl:variable. 
				// Trying to compile the expression at this point generally results in early compilation of its subexpressions,
				// which causes problems with functions defined in xsl:function.
				return getBaseExpression();
			}
			// countDown is decremented on every call once compilation has not yet finished, so
			// about 100 calls reach this point before compilation starts.
			if (--countDown <= 0)
			{
				lock (this)
				{
					// This re-checks compiledExpression under the lock because another thread may have finished
					// compiling while this one waited, so the expression is compiled only once.
					if (compiledExpression != null)
					{
						return compiledExpression;
					}
					// The compiled code covers both the mode of this call and the modes required
					// at construction. For example, 4 | 2 compiles for PROC and ITER.
					evaluationMode |= requiredEvaluationModes;
					Configuration config = context.getConfiguration();
					long timer = 0;
					if (byteCodeMonitor != null)
					{
						timer = java.lang.System.nanoTime();
						config.getLogger().info("Generating hotspot byte code (" + evaluationMethodName(evaluationMode) + ") for {" + getBaseExpression().toShortString() + "} at " + getBaseExpression().getLocation().getSystemId() + "#" + getBaseExpression().getLocation().getLineNumber());
						compiledMode = evaluationMode;
					}
					Optimizer o = config.obtainOptimizer();
					int hostLanguage = getPackageData().getHostLanguage();
					CompilerService compilerService = (CompilerService)config.makeCompilerService(hostLanguage);
					Expression baseExpression = getBaseExpression();
					Expression targetExpr = o.compileToByteCode(compilerService, baseExpression, baseExpression.getExpressionName(), evaluationMode);
					if (byteCodeMonitor != null)
					{
						long time = java.lang.System.nanoTime() - timer;
						byteCodeMonitor.logCompilation(this, time);
					}
					if (targetExpr != null)
					{
						compiledExpression = targetExpr;
					}
					else
					{
						// If compilation returns null, compiledExpression holds the interpreted expression. Later
						// calls then return it at the top of the method and compilation is never
						// retried.
						compiledExpression = baseExpression;
					}
				}
				return compiledExpression;
			}
			return getBaseExpression();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void process(XPathContext context)
		{
			// 4 is the PROC flag, as decoded by evaluationMethodName.
			Expression target = targetExpression(context, 4);
			try
			{
				if (byteCodeMonitor != null)
				{
					long time = java.lang.System.nanoTime();
					target.process(context);
					time = java.lang.System.nanoTime() - time;
					byteCodeMonitor.logExecution(this, "process", time);
				}
				else
				{
					target.process(context);
				}
			}
			catch (XPathException e)
			{
				e.maybeSetFailingExpression(this);
				e.maybeSetContext(context);
				throw;
			}
			catch (java.lang.Exception e)
			{
				Location loc = getLocation();
				string message = "Internal error evaluating template rule " + (loc.getLineNumber() <= 0 ? "" : " at line " + loc.getLineNumber()) + (loc.getSystemId() == null ? "" : " in module " + loc.getSystemId());
				e.printStackTrace();
				throw new RuntimeException(message, e);
			}
		}

		private string evaluationMethodName(int methodFlag)
		{
			// HAVE TO INTERPRET THE INTS DIRECTLY!
			// See Expression.IMPL_ITERATE etc.
			string x = "";
			// Flags of 36 (32 | 4) give "EBV PROC"; 0 gives an empty string.
			if ((methodFlag & 32) != 0)
			{
				// EFFECTIVE_BOOLEAN_VALUE is 32
				x += "EBV ";
			}
			if ((methodFlag & 1) != 0)
			{
				x += "EVAL ";
			}
			if ((methodFlag & 2) != 0)
			{
				x += "ITER ";
			}
			if ((methodFlag & 4) != 0)
			{
				x += "PROC ";
			}
			return x.Trim();
		}

		public virtual int getId()
		{
			return this.id;
		}

		public virtual void setCountDown(int val)
		{
			countDown = val;
		}

		public virtual long getCountDown()
		{
			return countDown;
		}

		protected internal override OperandRole getOperandRole()
		{
			return OperandRole.SINGLE_ATOMIC;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Expression optimize(ExpressionVisitor visitor, ContextItemStaticInfo contextInfo)
		{
			// When optimizing for streaming, this returns the optimized child in place of the
			// wrapper, so the wrapper drops out of the tree.
			return visitor.isOptimizeForStreaming() ? getBaseExpression().optimize(visitor, contextInfo) : base.optimize(visitor, contextInfo);
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void export(ExpressionPresenter @out)
		{
			getBaseExpression().export(@out);
		}

		public override bool isVacuousExpression()
		{
			return getBaseExpression().isVacuousExpression();
		}

		public override bool isUpdatingExpression()
		{
			return getBaseExpression().isUpdatingExpression();
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override void evaluatePendingUpdates(XPathContext context, PendingUpdateList pul)
		{
			getBaseExpression().evaluatePendingUpdates(context, pul);
		}

		public override int getImplementationMethod()
		{
			return getBaseExpression().getImplementationMethod();
		}

		public override Expression copy(RebindingMap rebindings)
		{
			// The copy gets a new id, starts countDown at 100 again, and has no compiled compiledExpression.
			ByteCodeCandidate ret = new ByteCodeCandidate(owner, getBaseExpression().copy(rebindings), objectName, requiredEvaluationModes);
			ExpressionTool.copyLocationInfo(this, ret);
			ret.namespaceResolver = namespaceResolver;
			ret.setByteCodeMonitor(byteCodeMonitor);
			return ret;
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override bool effectiveBooleanValue(XPathContext context)
		{
			// 32 is the EBV flag.
			Expression target = targetExpression(context, 32);
			if (byteCodeMonitor != null)
			{
				long time = java.lang.System.nanoTime();
				bool r = target.effectiveBooleanValue(context);
				time = java.lang.System.nanoTime() - time;
				byteCodeMonitor.logExecution(this, "ebv", time);
				return r;
			}
			else
			{
				return target.effectiveBooleanValue(context);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public virtual TailCall processLeavingTail(XPathContext context)
		{
			Expression target = targetExpression(context, 4);
			if (target is TailCallReturner)
			{
				if (byteCodeMonitor != null)
				{
					long time = java.lang.System.nanoTime();
					TailCall tc = ((TailCallReturner)target).processLeavingTail(context);
					// No time is logged when a tail call is returned.
					if (tc != null)
					{
						// After a tail call, countDown is set to int.MaxValue, which puts off
						// compilation until that many further calls have been made.
						countDown = int.MaxValue;
						return tc;
					}
					else
					{
						time = java.lang.System.nanoTime() - time;
						byteCodeMonitor.logExecution(this, "process", time);
						return null;
					}
				}
				else
				{
					TailCall tc = ((TailCallReturner)target).processLeavingTail(context);
					if (tc != null)
					{
						countDown = int.MaxValue;
					}
					return tc;
				}
			}
			else
			{
				// process calls targetExpression again, so a call that ends up here decrements
				// countDown twice.
				process(context);
				return null;
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override Item evaluateItem(XPathContext context)
		{
			// 1 is the EVAL flag.
			Expression target = targetExpression(context, 1);
			if (byteCodeMonitor != null)
			{
				long time = java.lang.System.nanoTime();
				Item i = target.evaluateItem(context);
				time = java.lang.System.nanoTime() - time;
				byteCodeMonitor.logExecution(this, "eval", time);
				return i;
			}
			else
			{
				return target.evaluateItem(context);
			}
		}

		/// <exception cref="net.sf.saxon.trans.XPathException"/>
		public override SequenceIterator iterate(XPathContext context)
		{
			// 2 is the ITER flag.
			Expression target = targetExpression(context, 2);
			if (byteCodeMonitor != null)
			{
				long time = java.lang.System.nanoTime();
				// This times only the creation of the iterator. Time spent reading items later is
				// not logged.
				SequenceIterator iterator = target.iterate(context);
				time = java.lang.System.nanoTime() - time;
				byteCodeMonitor.logExecution(this, "iterate", time);
				return iterator;
			}
			else
			{
				return target.iterate(context);
			}
		}

		public override string getExpressionName()
		{
			return "bytecode";
		}
	}
}
