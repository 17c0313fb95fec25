/*
 * Supplies getDisplayName as the method name for the inherited node-property compilation.
 */
namespace com.weldelia.ee.bytecode
{
	public class NameCompiler : NodePropertyCompiler
	{
		public NameCompiler() : base()
		{
			methodName = "getDisplayName";
		}
	}

}
