// Stand-in for the Java class library's java.sql.SQLException: a database failure, carrying the
// message of the ADO.NET exception it wraps.
namespace java.sql
{
	public class SQLException : global::java.lang.Exception
	{
		public SQLException(string message) : base(message)
		{
		}

		public SQLException(string message, global::System.Exception cause) : base(message, cause)
		{
		}
	}
}
