// Stand-in for the Java class library's java.sql.Connection (members the files call).
namespace java.sql
{
	public interface Connection
	{
		Statement createStatement();

		PreparedStatement prepareStatement(string sql);

		void commit();

		void rollback();

		bool getAutoCommit();

		void setAutoCommit(bool autoCommit);

		void close();
	}
}
