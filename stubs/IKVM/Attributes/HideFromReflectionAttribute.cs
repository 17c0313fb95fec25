// Stand-in for the Java-to-.NET compiler's runtime attribute HideFromReflectionAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class HideFromReflectionAttribute : System.Attribute
	{

	}
}
