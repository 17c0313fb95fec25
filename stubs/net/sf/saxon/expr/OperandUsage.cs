// Stand-in for the base engine's OperandUsage: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class OperandUsage : java.lang.Object
	{
		private readonly string name;

		private OperandUsage(string name)
		{
			this.name = name;
		}

		public override string toString()
		{
			return name;
		}

		/// <summary>
		/// Not readonly here, unlike the constants of Saxon's enum.
		/// </summary>
		public static net.sf.saxon.expr.OperandUsage ABSORPTION = new net.sf.saxon.expr.OperandUsage("ABSORPTION");

		public static object dkp;

		public static net.sf.saxon.expr.OperandUsage INSPECTION = new net.sf.saxon.expr.OperandUsage("INSPECTION");

		public static net.sf.saxon.expr.OperandUsage NAVIGATION = new net.sf.saxon.expr.OperandUsage("NAVIGATION");

		public static net.sf.saxon.expr.OperandUsage SMOKE = new net.sf.saxon.expr.OperandUsage("SMOKE");

		public static net.sf.saxon.expr.OperandUsage TRANSMISSION = new net.sf.saxon.expr.OperandUsage("TRANSMISSION");
	}
}
