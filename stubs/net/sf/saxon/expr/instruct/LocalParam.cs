// Stand-in for the base engine's LocalParam: the members that the files call or override.
namespace net.sf.saxon.expr.instruct
{
	public class LocalParam : net.sf.saxon.expr.Expression
	{
		public virtual net.sf.saxon.expr.Expression getConversion()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParam.getConversion is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.Expression getSelectExpression()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParam.getSelectExpression is not available in the engine stand-in");
		}

		public virtual int getSlotNumber()
		{
			return slotNumber;
		}

		public virtual net.sf.saxon.om.StructuredQName getVariableQName()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParam.getVariableQName is not available in the engine stand-in");
		}

		public virtual bool isImplicitlyRequiredParam()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParam.isImplicitlyRequiredParam is not available in the engine stand-in");
		}

		public virtual bool isRequiredParam()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParam.isRequiredParam is not available in the engine stand-in");
		}

		public virtual bool isTunnelParam()
		{
			throw new net.sf.saxon.trans.XPathException("LocalParam.isTunnelParam is not available in the engine stand-in");
		}

		private int slotNumber;

		public virtual void setSlotNumber(int arg0)
		{
			this.slotNumber = arg0;
		}
	}
}
