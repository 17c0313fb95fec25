// Stand-in for the Java-to-.NET compiler's runtime enum saying what a member is hidden from.
namespace IKVM.Attributes
{
	[System.Flags]
	public enum HideFromJavaFlags
	{
		None = 0,
		Code = 1,
		Reflection = 2,
		StackWalk = 4,
		StackTrace = 8,
		All = Code | Reflection | StackWalk | StackTrace
	}
}
