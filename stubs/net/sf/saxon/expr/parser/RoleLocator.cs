// Stand-in for the base engine's RoleLocator: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class RoleLocator : java.lang.Object
	{
		public RoleLocator()
		{
		}

		public RoleLocator(int arg0, object arg1, int arg2)
		{
			this.kind = arg0;
			this.operand = arg1;
			this.operandNumber = arg2;
		}

		private int kind;

		private object operand;

		private int operandNumber;

		public const int TYPE_OP = 1;

		public virtual string composeRequiredMessage(net.sf.saxon.type.ItemType itemType0)
		{
			throw new net.sf.saxon.trans.XPathException("RoleLocator.composeRequiredMessage is not available in the engine stand-in");
		}

		public virtual string getErrorCode()
		{
			return errorCode;
		}

		public virtual string getMessage()
		{
			throw new net.sf.saxon.trans.XPathException("RoleLocator.getMessage is not available in the engine stand-in");
		}

		/// <summary>
		/// Starts as null here, whereas Saxon's RoleLocator defaults it to XPTY0004.
		/// </summary>
		private string errorCode;

		public virtual void setErrorCode(string arg0)
		{
			this.errorCode = arg0;
		}
	}
}
