using net.sf.saxon.expr;
using net.sf.saxon.functions;
using net.sf.saxon.ma.map;
using net.sf.saxon.om;
using net.sf.saxon.trans;
using net.sf.saxon.value;

namespace com.weldelia.functions.sql
{
	/// <summary>
	/// sql:connect(options): opens a JDBC connection and returns it wrapped as an external object,
	/// which the other SQL functions take as their first argument. The options are database (the
	/// JDBC URL), driver (a class loaded before connecting), user, password and autoCommit.
	/// </summary>
	public class SQLConnectFn : SystemFunction
	{
		public override Sequence call(XPathContext context, Sequence[] arguments)
		{
			MapItem options = (MapItem)arguments[0].head();
			string database = option(options, "database");
			if (database == null)
			{
				throw new XPathException("sql:connect() requires the database option", "SXSQ0002", context);
			}
			string driver = option(options, "driver");
			string autoCommit = option(options, "autoCommit");
			try
			{
				if (driver != null)
				{
					java.lang.Class.forName(driver);
				}
				java.sql.Connection connection = java.sql.DriverManager.getConnection(database, option(options, "user"), option(options, "password"));
				if (autoCommit != null)
				{
					connection.setAutoCommit(autoCommit == "true" || autoCommit == "1");
				}
				return new ObjectValue(connection);
			}
			catch (java.lang.ClassNotFoundException e)
			{
				throw new XPathException("sql:connect() failed to load the JDBC driver " + driver + ": " + e.getMessage(), "SXSQ0003", context);
			}
			catch (java.sql.SQLException e)
			{
				throw new XPathException("sql:connect() failed to connect to " + database + ": " + e.getMessage(), "SXSQ0003", context);
			}
		}

		private static string option(MapItem options, string key)
		{
			GroundedValue value = options.get(new StringValue(key));
			return value == null || value.head() == null ? null : value.head().getStringValue();
		}
	}
}
