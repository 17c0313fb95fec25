// Stand-in for the base engine's RoleDiagnostic: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class RoleDiagnostic : net.sf.saxon.expr.parser.RoleLocator
	{
		public RoleDiagnostic()
		{
		}

		private readonly int kind;

		private readonly string operation;

		private readonly int operand;

		private string errorCode = "XPTY0004";

		public RoleDiagnostic(int kind, string operation, int operand)
		{
			this.kind = kind;
			this.operation = operation;
			this.operand = operand;
		}

		// Saved as kind|operand|errorCode|operation, the form that reconstruct reads back.
		public virtual string save()
		{
			return kind + "|" + operand + "|" + errorCode + "|" + operation;
		}

		public const int FUNCTION = 1;

		public virtual string composeErrorMessage(net.sf.saxon.type.ItemType itemType0, net.sf.saxon.om.Item item1, net.sf.saxon.type.TypeHierarchy typeHierarchy2)
		{
			throw new net.sf.saxon.trans.XPathException("RoleDiagnostic.composeErrorMessage is not available in the engine stand-in");
		}

		public override string getErrorCode()
		{
			return errorCode;
		}

		public static net.sf.saxon.expr.parser.RoleDiagnostic reconstruct(object saved)
		{
			string[] parts = ((string)saved).Split('|', 4);
			RoleDiagnostic role = new RoleDiagnostic(int.Parse(parts[0]), parts[3], int.Parse(parts[1]));
			role.errorCode = parts[2];
			return role;
		}

		public override void setErrorCode(string errorCode)
		{
			this.errorCode = errorCode;
		}
	}
}
