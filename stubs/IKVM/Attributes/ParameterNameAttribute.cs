// Stand-in for the Java-to-.NET compiler's runtime attribute ParameterNameAttribute, which some of these files import
// under an alias without applying it.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class ParameterNameAttribute : System.Attribute
	{
	}
}
