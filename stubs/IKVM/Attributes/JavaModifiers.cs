// Stand-in for the Java-to-.NET compiler's runtime flags JavaModifiers, which some of these files
// import under an alias without using them.
namespace IKVM.Attributes
{
	[System.Flags]
	public enum JavaModifiers
	{
		None = 0
	}
}
