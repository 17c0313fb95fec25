// Stand-in for the Java-to-.NET compiler's runtime attribute InnerClassAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class InnerClassAttribute : System.Attribute
	{
		public readonly string OuterClass;

		public readonly Modifiers Modifiers;

		public InnerClassAttribute(string outerClass, Modifiers modifiers) { OuterClass = outerClass; Modifiers = modifiers; }
	}
}
