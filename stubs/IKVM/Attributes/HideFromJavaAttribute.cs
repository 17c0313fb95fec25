// Stand-in for the Java-to-.NET compiler's runtime attribute HideFromJavaAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class HideFromJavaAttribute : System.Attribute
	{
		public readonly HideFromJavaFlags Flags;

		public HideFromJavaAttribute() { Flags = HideFromJavaFlags.All; }

		public HideFromJavaAttribute(HideFromJavaFlags flags) { Flags = flags; }
	}
}
