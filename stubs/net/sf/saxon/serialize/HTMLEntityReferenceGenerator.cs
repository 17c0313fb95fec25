// Stand-in for the base engine's HTMLEntityReferenceGenerator: writes a character of the Latin-1 range
// (160 to 255) by its HTML 4 entity name, else as a decimal or hexadecimal character reference.
namespace net.sf.saxon.serialize
{
	public class HTMLEntityReferenceGenerator : java.lang.Object, CharacterReferenceGenerator
	{
		public static readonly HTMLEntityReferenceGenerator inDecimal = new HTMLEntityReferenceGenerator(false);

		public static readonly HTMLEntityReferenceGenerator inHex = new HTMLEntityReferenceGenerator(true);

		private readonly bool hex;

		private static readonly string[] latin1Names = "nbsp iexcl cent pound curren yen brvbar sect uml copy ordf laquo not shy reg macr deg plusmn sup2 sup3 acute micro para middot cedil sup1 ordm raquo frac14 frac12 frac34 iquest Agrave Aacute Acirc Atilde Auml Aring AElig Ccedil Egrave Eacute Ecirc Euml Igrave Iacute Icirc Iuml ETH Ntilde Ograve Oacute Ocirc Otilde Ouml times Oslash Ugrave Uacute Ucirc Uuml Yacute THORN szlig agrave aacute acirc atilde auml aring aelig ccedil egrave eacute ecirc euml igrave iacute icirc iuml eth ntilde ograve oacute ocirc otilde ouml divide oslash ugrave uacute ucirc uuml yacute thorn yuml".Split(' ');

		private HTMLEntityReferenceGenerator(bool hex)
		{
			this.hex = hex;
		}

		public virtual void outputCharacterReference(int charval, java.io.Writer writer)
		{
			if (charval >= 160 && charval <= 255)
			{
				writer.write("&" + latin1Names[charval - 160] + ";");
			}
			else
			{
				writer.write(hex ? "&#x" + charval.ToString("X") + ";" : "&#" + charval + ";");
			}
		}
	}
}
