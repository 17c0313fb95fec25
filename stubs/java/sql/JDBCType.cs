// Stand-in for the Java class library's java.sql.JDBCType: the SQL type codes (only NULL is used).
namespace java.sql
{
	public sealed class JDBCType : global::java.lang.Object
	{
		public static readonly JDBCType NULL = new JDBCType(0);

		private readonly int code;

		private JDBCType(int code)
		{
			this.code = code;
		}

		public global::java.lang.Integer getVendorTypeNumber()
		{
			return global::java.lang.Integer.valueOf(code);
		}
	}
}
