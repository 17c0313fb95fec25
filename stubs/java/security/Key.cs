// Stand-in for the Java class library's java.security.Key.
namespace java.security
{
	public interface Key
	{
		string getAlgorithm();

		byte[] getEncoded();
	}
}
