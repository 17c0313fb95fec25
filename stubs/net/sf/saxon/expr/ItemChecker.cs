// Stand-in for the base engine's ItemChecker: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class ItemChecker : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.expr.Expression baseExpression;

		private net.sf.saxon.expr.parser.RoleDiagnostic roleLocator;

		public ItemChecker()
		{
		}

		/// <summary>
		/// Ignores the required type; the engine keeps it for getRequiredType.
		/// </summary>
		public ItemChecker(net.sf.saxon.expr.Expression expression0, object arg1, net.sf.saxon.expr.parser.RoleDiagnostic roleDiagnostic2)
		{
			this.baseExpression = expression0;
			this.roleLocator = roleDiagnostic2;
		}

		public static void __clinit()
		{
		}

		public virtual net.sf.saxon.expr.Expression getBaseExpression()
		{
			return baseExpression;
		}

		public virtual global::javax.xml.transform.SourceLocator getLocation()
		{
			return base.getLocation();
		}

		public virtual net.sf.saxon.type.ItemType getRequiredType()
		{
			throw new net.sf.saxon.trans.XPathException("ItemChecker.getRequiredType is not available in the engine stand-in");
		}

		public virtual net.sf.saxon.expr.parser.RoleDiagnostic getRoleLocator()
		{
			return roleLocator;
		}

		public net.sf.saxon.expr.Expression BaseExpression;

		public net.sf.saxon.type.ItemType RequiredType;

		public virtual net.sf.saxon.expr.ItemMappingFunction getMappingFunction(net.sf.saxon.expr.XPathContext xPathContext0)
		{
			throw new net.sf.saxon.trans.XPathException("ItemChecker.getMappingFunction is not available in the engine stand-in");
		}
	}
}
