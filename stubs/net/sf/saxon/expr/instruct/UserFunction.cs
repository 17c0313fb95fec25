// Stand-in for the base engine's UserFunction: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class UserFunction : Actor, net.sf.saxon.om.Function
	{
		public virtual net.sf.saxon.query.AnnotationList getAnnotations()
		{
			return annotations as net.sf.saxon.query.AnnotationList;
		}

		public virtual net.sf.saxon.om.AtomicSequence atomize()
		{
			throw new net.sf.saxon.trans.XPathException("Cannot atomize a function item", "FOTY0013");
		}

		public virtual string getStringValue()
		{
			throw new global::java.lang.UnsupportedOperationException("A function item has no string value");
		}

		public virtual global::java.lang.CharSequence getStringValueCS()
		{
			throw new global::java.lang.UnsupportedOperationException("A function item has no string value");
		}

		/// <summary>
		/// Empty here, so evaluator is never set by it. Saxon chooses and stores the evaluator for
		/// the body here.
		/// </summary>
		public virtual void computeEvaluationMode()
		{
		}

		/// <summary>
		/// Always false in this stub. Saxon reports whether the function was declared as a memo
		/// function.
		/// </summary>
		public virtual bool isMemoFunction()
		{
			return false;
		}

		public virtual global::net.sf.saxon.om.Sequence call(global::net.sf.saxon.expr.XPathContext context, global::net.sf.saxon.om.Sequence[] actualArgs)
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.call is not available in the engine stand-in");
		}

		public object evaluator;

		public virtual net.sf.saxon.expr.Callable asCallable()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.asCallable is not available in the engine stand-in");
		}

		public virtual void export(net.sf.saxon.trace.ExpressionPresenter presenter)
		{
		}

		public virtual net.sf.saxon.value.SequenceType getArgumentType(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getArgumentType is not available in the engine stand-in");
		}

		public virtual int getArity()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getArity is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getBody()
		{
			return body as net.sf.saxon.expr.Expression;
		}

		public virtual net.sf.saxon.trans.FunctionStreamability getDeclaredStreamability()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getDeclaredStreamability is not available in the engine stand-in");
		}

		private net.sf.saxon.expr.Component declaringComponent;

		public virtual net.sf.saxon.expr.Component getDeclaringComponent()
		{
			return declaringComponent;
		}

		public virtual string getDescription()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getDescription is not available in the engine stand-in");
		}

		public virtual object getExecutable()
		{
			return executable;
		}

		public virtual net.sf.saxon.type.FunctionItemType getFunctionItemType()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getFunctionItemType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.om.StructuredQName getFunctionName()
		{
			return functionName;
		}

		public virtual net.sf.saxon.type.FunctionItemType getFunctionType()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getFunctionType is not available in the engine stand-in");
		}

		public virtual object getPackageData()
		{
			return packageData;
		}

		public virtual net.sf.saxon.expr.instruct.UserFunctionParameter[] getParameterDefinitions()
		{
			return parameterDefinitions;
		}

		public virtual net.sf.saxon.expr.instruct.SlotManager getStackFrameMap()
		{
			return stackFrameMap;
		}

		public override net.sf.saxon.trans.SymbolicName getSymbolicName()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.getSymbolicName is not available in the engine stand-in");
		}

		/// <summary>
		/// Keeps no count here. Saxon increments the function's reference count.
		/// </summary>
		public virtual void incrementReferenceCount()
		{
		}

		public virtual global::java.lang.Boolean isInlineable()
		{
			return java.lang.Boolean.valueOf(inlineable);
		}

		public virtual net.sf.saxon.expr.Component makeDeclaringComponent(object arg0, net.sf.saxon.style.StylesheetPackage stylesheetPackage1)
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.makeDeclaringComponent is not available in the engine stand-in");
		}

		public virtual void prepareForStreaming()
		{
		}

		private global::java.util.Map annotationMap;

		public virtual void setAnnotationMap(global::java.util.Map map0)
		{
			this.annotationMap = map0;
		}

		private object annotations;

		public virtual void setAnnotations(object arg0)
		{
			this.annotations = arg0;
		}

		private object body;

		public virtual void setBody(object arg0)
		{
			this.body = arg0;
		}

		public virtual void setDeclaringComponent(net.sf.saxon.expr.Component component0)
		{
			declaringComponent = component0;
		}

		private object executable;

		public virtual void setExecutable(object arg0)
		{
			this.executable = arg0;
		}

		private net.sf.saxon.om.StructuredQName functionName;

		public virtual void setFunctionName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.functionName = structuredQName0;
		}

		private bool inlineable;

		public virtual void setInlineable(bool arg0)
		{
			this.inlineable = arg0;
		}

		private net.sf.saxon.expr.PackageData packageData;

		public virtual void setPackageData(net.sf.saxon.expr.PackageData stylesheetPackage0)
		{
			this.packageData = stylesheetPackage0;
		}

		private net.sf.saxon.expr.instruct.UserFunctionParameter[] parameterDefinitions;

		public virtual void setParameterDefinitions(net.sf.saxon.expr.instruct.UserFunctionParameter[] userFunctionParameters0)
		{
			this.parameterDefinitions = userFunctionParameters0;
		}

		private net.sf.saxon.value.SequenceType resultType;

		public virtual void setResultType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.resultType = sequenceType0;
		}

		private net.sf.saxon.expr.instruct.SlotManager stackFrameMap;

		public virtual void setStackFrameMap(net.sf.saxon.expr.instruct.SlotManager slotManager0)
		{
			this.stackFrameMap = slotManager0;
		}

		/// <summary>
		/// Empty in this stub. Saxon type-checks the body against the declared result type.
		/// </summary>
		public virtual void typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor0)
		{
		}

		public virtual net.sf.saxon.value.SequenceType getResultType()
		{
			return resultType;
		}

		public override bool isExportable()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunction.isExportable is not available in the engine stand-in");
		}
	}
}
