// Stand-in for the base engine's HexCharacterReferenceGenerator: writes a character as "&#xHH;".
namespace net.sf.saxon.serialize
{
	public class HexCharacterReferenceGenerator : java.lang.Object, CharacterReferenceGenerator
	{
		public static readonly HexCharacterReferenceGenerator instance = new HexCharacterReferenceGenerator();

		public virtual void outputCharacterReference(int charval, java.io.Writer writer)
		{
			writer.write("&#x" + charval.ToString("X") + ";");
		}
	}
}
