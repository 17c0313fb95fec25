// Stand-in for the bytecode library's TableSwitchGenerator: the callback that writes the cases of
// a switch made by GeneratorAdapter.tableSwitch.
namespace org.objectweb.asm.commons
{
	public interface TableSwitchGenerator
	{
		void generateCase(int key, org.objectweb.asm.Label end);

		void generateDefault();
	}
}
