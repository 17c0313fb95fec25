// Stand-in for the Java class library's java.security.PublicKey.
namespace java.security
{
	public interface PublicKey : Key
	{
	}
}
