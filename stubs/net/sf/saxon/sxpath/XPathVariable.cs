// Stand-in for the base engine's XPathVariable: the members that the files call or override.
namespace net.sf.saxon.sxpath
{
	public class XPathVariable : java.lang.Object
	{
		public virtual object getDefaultValue()
		{
			return defaultValue;
		}

		public virtual int getLocalSlotNumber()
		{
			throw new net.sf.saxon.trans.XPathException("XPathVariable.getLocalSlotNumber is not available in the engine stand-in");
		}

		private net.sf.saxon.om.GroundedValue defaultValue;

		public virtual void setDefaultValue(net.sf.saxon.om.GroundedValue groundedValue0)
		{
			this.defaultValue = groundedValue0;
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
	}
}
