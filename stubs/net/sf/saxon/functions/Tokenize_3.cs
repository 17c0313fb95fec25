// Stand-in for the base engine's Tokenize_3: the members that the files call or override.
namespace net.sf.saxon.functions
{
	public class Tokenize_3 : java.lang.Object
	{
	}
}
