// Stand-in for the base engine's UserFunctionParameter: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class UserFunctionParameter : java.lang.Object
	{
		public net.sf.saxon.trans.FunctionStreamability FunctionStreamability;

		public virtual net.sf.saxon.trans.FunctionStreamability getFunctionStreamability()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionParameter.getFunctionStreamability is not available in the engine stand-in");
		}

		public virtual int getLocalSlotNumber()
		{
			throw new net.sf.saxon.trans.XPathException("UserFunctionParameter.getLocalSlotNumber is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return requiredType;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		private bool indexedVariable;

		public virtual void setIndexedVariable(bool arg0)
		{
			this.indexedVariable = arg0;
		}

		private net.sf.saxon.value.SequenceType requiredType;

		public virtual void setRequiredType(net.sf.saxon.value.SequenceType sequenceType0)
		{
			this.requiredType = sequenceType0;
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}

		private net.sf.saxon.om.StructuredQName variableQName;

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.variableQName = structuredQName0;
		}
	}
}
