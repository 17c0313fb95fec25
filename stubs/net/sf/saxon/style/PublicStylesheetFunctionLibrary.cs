// Stand-in for the base engine's PublicStylesheetFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.style
{
	public class PublicStylesheetFunctionLibrary : java.lang.Object
	{
		public PublicStylesheetFunctionLibrary()
		{
		}

		public PublicStylesheetFunctionLibrary(net.sf.saxon.functions.FunctionLibrary functionLibrary0)
		{
		}
	}
}
