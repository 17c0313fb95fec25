// Stand-in for the Java class library's java.sql.ResultSet (members the files call).
namespace java.sql
{
	public interface ResultSet
	{
		bool next();

		string getString(int columnIndex);

		ResultSetMetaData getMetaData();

		void close();
	}
}
