// Stand-in for the Java-to-.NET compiler's runtime attribute LineNumberTableAttribute: it keeps the metadata it is given.
namespace IKVM.Attributes
{
	[System.AttributeUsage(System.AttributeTargets.All, AllowMultiple = true)]
	public sealed class LineNumberTableAttribute : System.Attribute
	{
		public readonly object Table;

		public LineNumberTableAttribute(ushort line) { Table = line; }

		public LineNumberTableAttribute(byte[] table) { Table = table; }
	}
}
