// Stand-in for the base engine's StylesheetFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class StylesheetFunctionLibrary : java.lang.Object
	{
	}
}
