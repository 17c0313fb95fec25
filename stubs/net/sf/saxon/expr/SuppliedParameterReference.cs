// Stand-in for the base engine's SuppliedParameterReference: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class SuppliedParameterReference : net.sf.saxon.expr.Expression
	{
		private int slotNumber;

		public SuppliedParameterReference()
		{
		}

		public SuppliedParameterReference(int arg0)
		{
			this.slotNumber = arg0;
		}

		public virtual int getSlotNumber()
		{
			return slotNumber;
		}
	}
}
