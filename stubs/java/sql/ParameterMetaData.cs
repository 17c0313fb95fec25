// Stand-in for the Java class library's java.sql.ParameterMetaData (members the files call).
namespace java.sql
{
	public interface ParameterMetaData
	{
		int getParameterCount();

		string getParameterClassName(int param);
	}
}
