// Stand-in for the Java class library's java.sql.ResultSetMetaData (members the files call).
namespace java.sql
{
	public interface ResultSetMetaData
	{
		int getColumnCount();

		string getColumnName(int column);
	}
}
