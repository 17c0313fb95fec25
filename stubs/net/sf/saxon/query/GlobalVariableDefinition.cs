// Stand-in for the base engine's GlobalVariableDefinition: the members that the files call or override.
namespace net.sf.saxon.query
{
	public class GlobalVariableDefinition : java.lang.Object
	{
		public virtual object compile(object arg0, object arg1)
		{
			throw new net.sf.saxon.trans.XPathException("GlobalVariableDefinition.compile is not available in the engine stand-in");
		}

		/// <summary>
		/// Saxon keeps the reference for later binding; this stub discards it.
		/// </summary>
		public virtual void registerReference(net.sf.saxon.expr.VariableReference variableReference0)
		{
		}

		private bool isParameter;

		public virtual void setIsParameter(bool arg0)
		{
			this.isParameter = arg0;
		}

		private object lineNumber;

		public virtual void setLineNumber(object arg0)
		{
			this.lineNumber = arg0;
		}

		private net.sf.saxon.value.SequenceType requiredType;

		public virtual void setRequiredType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.requiredType = sequenceType0;
		}

		private object systemId;

		public virtual void setSystemId(object arg0)
		{
			this.systemId = arg0;
		}

		private net.sf.saxon.expr.Expression valueExpression;

		public virtual void setValueExpression(net.sf.saxon.expr.Expression expression0)
		{
			this.valueExpression = expression0;
		}

		private net.sf.saxon.om.StructuredQName variableQName;

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.variableQName = structuredQName0;
		}

		public virtual void typeCheck(object arg0)
		{
		}
	}
}
