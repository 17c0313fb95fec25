// Stand-in for the Java class library's java.sql.Statement (members the files call).
namespace java.sql
{
	public interface Statement
	{
		bool execute(string sql);

		void close();
	}
}
