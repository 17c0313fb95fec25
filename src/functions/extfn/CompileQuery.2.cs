namespace com.weldelia.functions.extfn
{
	public partial class CompileQuery : net.sf.saxon.lib.ExtensionFunctionDefinition
	{
	}
}
