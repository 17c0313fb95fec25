// Stand-in for the Java-to-.NET compiler's runtime attribute ImplementsAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class ImplementsAttribute : System.Attribute
	{
		public readonly string[] Interfaces;

		public ImplementsAttribute(params string[] interfaces) { Interfaces = interfaces; }
	}
}
