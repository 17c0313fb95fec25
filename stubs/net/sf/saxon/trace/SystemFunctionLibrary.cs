// Stand-in for the base engine's SystemFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public class SystemFunctionLibrary : java.lang.Object
	{
		public SystemFunctionLibrary()
		{
		}

		public SystemFunctionLibrary(int arg0)
		{
		}
	}
}
