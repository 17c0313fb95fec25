// Stand-in for the Java-to-.NET compiler's runtime attribute NameSigAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class NameSigAttribute : System.Attribute
	{
		public readonly string Name, Sig;

		public NameSigAttribute(string name, string sig) { Name = name; Sig = sig; }
	}
}
