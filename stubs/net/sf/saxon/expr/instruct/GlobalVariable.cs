// Stand-in for the base engine's GlobalVariable: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class GlobalVariable : Actor, net.sf.saxon.expr.Binding
	{
		// The value of the variable is the engine's evaluation of its select expression.
		public virtual net.sf.saxon.om.Sequence evaluateVariable(net.sf.saxon.expr.XPathContext context)
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariable.evaluateVariable is not available in the engine stand-in");
		}

		public virtual void compile(net.sf.saxon.expr.instruct.Executable executable0, int arg1)
		{
		}

		public virtual object getDeclaringComponent()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariable.getDeclaringComponent is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.instruct.Executable getExecutable()
		{
			return executable;
		}

		public override int getLineNumber()
		{
			return lineNumber is int n ? n : base.getLineNumber();
		}

		public virtual net.sf.saxon.expr.PackageData getPackageData()
		{
			return packageData as net.sf.saxon.expr.PackageData;
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return requiredType;
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			return selectExpression;
		}

		public override string getSystemId()
		{
			return systemId as string ?? base.getSystemId();
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		/// <summary>
		/// Both arguments are ignored in this stub. Saxon sets the select expression and name here,
		/// so in this stub they stay null unless their setters are called.
		/// </summary>
		public virtual void init(net.sf.saxon.expr.Expression expression0, net.sf.saxon.om.StructuredQName structuredQName1)
		{
		}

		public virtual bool isAssignable()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariable.isAssignable is not available in the engine stand-in");
		}

		public virtual bool isPrivate()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariable.isPrivate is not available in the engine stand-in");
		}

		public virtual bool isUnused()
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariable.isUnused is not available in the engine stand-in");
		}

		public virtual void registerReference(object arg0)
		{
		}

		private net.sf.saxon.expr.instruct.SlotManager containsLocals;

		public virtual void setContainsLocals(net.sf.saxon.expr.instruct.SlotManager slotManager0)
		{
			this.containsLocals = slotManager0;
		}

		private net.sf.saxon.expr.instruct.Executable executable;

		public virtual void setExecutable(net.sf.saxon.expr.instruct.Executable executable0)
		{
			this.executable = executable0;
		}

		private bool indexedVariable;

		public virtual void setIndexedVariable()
		{
			this.indexedVariable = true;
		}

		private object lineNumber;

		public virtual void setLineNumber(object arg0)
		{
			this.lineNumber = arg0;
		}

		private net.sf.saxon.expr.instruct.GlobalVariable originalVariable;

		public virtual void setOriginalVariable(net.sf.saxon.expr.instruct.GlobalVariable globalVariable0)
		{
			this.originalVariable = globalVariable0;
		}

		private object packageData;

		public virtual void setPackageData(object arg0)
		{
			this.packageData = arg0;
		}

		private net.sf.saxon.value.SequenceType requiredType;

		public virtual void setRequiredType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.requiredType = sequenceType0;
		}

		private net.sf.saxon.expr.Expression selectExpression;

		public virtual void setSelectExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.selectExpression = expression0;
		}

		private object systemId;

		public virtual void setSystemId(object arg0)
		{
			this.systemId = arg0;
		}

		private net.sf.saxon.om.StructuredQName variableQName;

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.variableQName = structuredQName0;
		}

		public virtual void typeCheck(net.sf.saxon.expr.parser.ExpressionVisitor expressionVisitor0)
		{
		}

		public virtual bool isIndexedVariable()
		{
			return indexedVariable;
		}
	}
}
