// Stand-in for the runtime's ikvm.runtime.Array, which some of these files import under an alias
// without calling any of its members.
namespace ikvm.runtime
{
	public static class Array
	{
	}
}
