// Stand-in for the Java-to-.NET compiler's runtime attribute SignatureAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class SignatureAttribute : System.Attribute
	{
		public readonly string Signature;

		public SignatureAttribute(string signature) { Signature = signature; }
	}
}
