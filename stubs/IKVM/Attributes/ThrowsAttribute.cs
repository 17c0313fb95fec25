// Stand-in for the Java-to-.NET compiler's runtime attribute ThrowsAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class ThrowsAttribute : System.Attribute
	{
		public readonly object[] Classes;

		public ThrowsAttribute(params string[] classes) { Classes = classes; }

		public ThrowsAttribute(params System.Type[] types) { Classes = types; }
	}
}
