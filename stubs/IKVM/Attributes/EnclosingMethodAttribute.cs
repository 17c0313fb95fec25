// Stand-in for the Java-to-.NET compiler's runtime attribute EnclosingMethodAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class EnclosingMethodAttribute : System.Attribute
	{
		public readonly string ClassName, MethodName, Signature;

		public EnclosingMethodAttribute(string className, string methodName, string signature) { ClassName = className; MethodName = methodName; Signature = signature; }
	}
}
