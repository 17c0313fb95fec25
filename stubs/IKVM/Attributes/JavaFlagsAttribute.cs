// Stand-in for the Java-to-.NET compiler's runtime attribute JavaFlagsAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class JavaFlagsAttribute : System.Attribute
	{
		public readonly int Flags;

		public JavaFlagsAttribute(int flags) { Flags = flags; }
	}
}
