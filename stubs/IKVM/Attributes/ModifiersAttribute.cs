// Stand-in for the Java-to-.NET compiler's runtime attribute ModifiersAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class ModifiersAttribute : System.Attribute
	{
		public readonly Modifiers Modifiers;

		public readonly bool IsEnum;

		public ModifiersAttribute(Modifiers modifiers) { Modifiers = modifiers; }

		public ModifiersAttribute(Modifiers modifiers, bool isEnum) { Modifiers = modifiers; IsEnum = isEnum; }
	}
}
