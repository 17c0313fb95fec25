// Stand-in for the base engine's SlotManager: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class SlotManager : java.lang.Object
	{
		private int numberOfVariables;

		public SlotManager()
		{
		}

		public SlotManager(int arg0)
		{
			this.numberOfVariables = arg0;
		}

		/// <summary>
		/// This stub throws. Saxon allocates the next free slot.
		/// </summary>
		public virtual int allocateSlotNumber(object arg0)
		{
			throw new net.sf.saxon.trans.XPathException("SlotManager.allocateSlotNumber is not available in the engine stand-in");
		}

		public virtual int getNumberOfVariables()
		{
			return numberOfVariables;
		}

		public virtual global::java.util.List getVariableMap()
		{
			throw new net.sf.saxon.trans.XPathException("SlotManager.getVariableMap is not available in the engine stand-in");
		}

		public virtual void showStackFrame(net.sf.saxon.expr.XPathContext context, net.sf.saxon.lib.Logger logger)
		{
		}
	}
}
