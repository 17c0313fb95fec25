// Stand-in for the base engine's Assignation: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class Assignation : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			throw new net.sf.saxon.trans.XPathException("Assignation.getVariableQName is not available in the engine stand-in");
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}

		public virtual int getRequiredSlots()
		{
			throw new net.sf.saxon.trans.XPathException("Assignation.getRequiredSlots is not available in the engine stand-in");
		}
	}
}
