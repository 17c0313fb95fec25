// Stand-in for the base engine's ConstructorFunctionLibrary: the members that the files call or override.
namespace net.sf.saxon.functions.registry
{
	public class ConstructorFunctionLibrary : java.lang.Object
	{
		public ConstructorFunctionLibrary()
		{
		}

		public ConstructorFunctionLibrary(net.sf.saxon.Configuration professionalConfiguration0)
		{
			this.configuration = professionalConfiguration0;
		}

		private net.sf.saxon.Configuration configuration;
	}
}
