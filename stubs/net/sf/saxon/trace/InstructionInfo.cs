// Stand-in for the base engine's InstructionInfo: the members that the files call or override.
namespace net.sf.saxon.trace
{
	public class InstructionInfo : java.lang.Object
	{
	}
}
