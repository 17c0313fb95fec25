/*
 * Selector whose constructor only records the XPath text, so its compiled pattern and expression
 * stay null until set.
 */
namespace com.weldelia.ee.schema
{
	using System.Runtime.CompilerServices;
	using IKVM.Attributes;

	public class IdentitySelector : FieldOrSelector
	{
		[MethodImpl(MethodImplOptions.NoInlining)]
		[ThrowsAttribute(new string[] { "net.sf.saxon.type.SchemaException" })]
		public IdentitySelector(string xpath)
		{
			this.setXPath(xpath);
		}
	}
}
