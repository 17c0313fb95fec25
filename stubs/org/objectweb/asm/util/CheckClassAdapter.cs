// Stand-in for the bytecode library's CheckClassAdapter. verify checks the class-file header
// (magic number and version) and prints what is wrong to the writer; it does not run the
// bytecode verifier of a Java virtual machine, which .NET lacks.
namespace org.objectweb.asm.util
{
	public class CheckClassAdapter : org.objectweb.asm.ClassVisitor
	{
		public CheckClassAdapter(org.objectweb.asm.ClassVisitor cv) : base(org.objectweb.asm.Opcodes.ASM5, cv)
		{
		}

		public static void verify(org.objectweb.asm.ClassReader cr, bool dump, java.io.PrintWriter pw)
		{
			if (cr.b.Length < 10 || cr.readInt(0) != unchecked((int)0xCAFEBABE))
			{
				pw.println("Not a class file: bad magic number");
			}
			else if (cr.readUnsignedShort(6) < 45)
			{
				pw.println("Unsupported class file version " + cr.readUnsignedShort(6));
			}
			pw.flush();
		}
	}
}
