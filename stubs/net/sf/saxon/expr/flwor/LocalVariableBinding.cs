// Stand-in for the base engine's LocalVariableBinding: the members that the files call or override.
namespace net.sf.saxon.expr.flwor
{
	public class LocalVariableBinding : java.lang.Object
	{
		private net.sf.saxon.om.StructuredQName variableQName;

		private net.sf.saxon.value.SequenceType requiredType;

		public LocalVariableBinding()
		{
		}

		public LocalVariableBinding(net.sf.saxon.om.StructuredQName structuredQName0, net.sf.saxon.value.SequenceType sequenceType1)
		{
			this.variableQName = structuredQName0;
			this.requiredType = sequenceType1;
		}

		public virtual net.sf.saxon.value.SequenceType getRequiredType()
		{
			return requiredType;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			return variableQName;
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}
	}
}
