// Stand-in for the base engine's SingletonClosure: the members that the files call or override.
namespace net.sf.saxon.value
{
	public class SingletonClosure : java.lang.Object
	{
	}
}
