// Stand-in for the Java-to-.NET compiler's runtime attribute SourceFileAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class SourceFileAttribute : System.Attribute
	{
		public readonly string File;

		public SourceFileAttribute(string file) { File = file; }
	}
}
