// Stand-in for the Java class library's java.sql.PreparedStatement (members the files call).
namespace java.sql
{
	public interface PreparedStatement
	{
		ParameterMetaData getParameterMetaData();

		void setNull(int parameterIndex, int sqlType);

		void setString(int parameterIndex, string value);

		void setObject(int parameterIndex, object value);

		bool execute();

		ResultSet executeQuery();

		int executeUpdate();

		void close();
	}
}
