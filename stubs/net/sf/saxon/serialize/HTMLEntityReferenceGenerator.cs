// Stand-in for the base engine's HTMLEntityReferenceGenerator: writes a character by its HTML entity
// name where .NET knows one, else as a decimal or hexadecimal character reference.
namespace net.sf.saxon.serialize
{
	public class HTMLEntityReferenceGenerator : java.lang.Object, CharacterReferenceGenerator
	{
		public static readonly HTMLEntityReferenceGenerator inDecimal = new HTMLEntityReferenceGenerator(false);

		public static readonly HTMLEntityReferenceGenerator inHex = new HTMLEntityReferenceGenerator(true);

		private readonly bool hex;

		private HTMLEntityReferenceGenerator(bool hex)
		{
			this.hex = hex;
		}

		public virtual void outputCharacterReference(int charval, java.io.Writer writer)
		{
			string text = char.ConvertFromUtf32(charval);
			string encoded = global::System.Net.WebUtility.HtmlEncode(text);
			if (encoded != text && !encoded.StartsWith("&#"))
			{
				writer.write(encoded);
			}
			else
			{
				writer.write(hex ? "&#x" + charval.ToString("X") + ";" : "&#" + charval + ";");
			}
		}
	}
}
