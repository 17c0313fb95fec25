// Stand-in for the runtime's IKVM.Internal namespace, which some of these files import without
// naming any of its types.
namespace IKVM.Internal
{
	internal static class RuntimeNamespace
	{
	}
}
