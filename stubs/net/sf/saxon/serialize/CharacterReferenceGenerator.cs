// Stand-in for the base engine's CharacterReferenceGenerator: the members that the files call or override.
namespace net.sf.saxon.serialize
{
	public interface CharacterReferenceGenerator
	{
		void outputCharacterReference(int charval, java.io.Writer writer);
	}
}
