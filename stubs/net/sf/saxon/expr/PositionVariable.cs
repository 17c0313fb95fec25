// Stand-in for the base engine's PositionVariable: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class PositionVariable : java.lang.Object, net.sf.saxon.expr.LocalBinding
	{
		public virtual int getLocalSlotNumber()
		{
			throw new net.sf.saxon.trans.XPathException("PositionVariable.getLocalSlotNumber is not available in the engine stand-in");
		}

		private net.sf.saxon.om.StructuredQName variableQName;

		public virtual void setVariableQName(net.sf.saxon.om.StructuredQName structuredQName0)
		{
			this.variableQName = structuredQName0;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return net.sf.saxon.value.SequenceType.SINGLE_INTEGER;
		}
	}
}
