// Stand-in for the runtime's IKVM.Runtime.JNI, which some of these files import under an alias
// without calling any of its members.
namespace IKVM.Runtime
{
	public static class JNI
	{
	}
}
