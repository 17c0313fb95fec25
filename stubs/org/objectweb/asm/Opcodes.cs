// Stand-in for the bytecode library's Opcodes: the class-file constants these files name, both
// directly and through the __Fields class that the decompiler made for interface constants.
namespace org.objectweb.asm
{
	public interface Opcodes
	{
		public const int ASM5 = 327680;
		public const int V1_5 = 49;
		public const int ACC_PUBLIC = 1;
		public const int ACC_PRIVATE = 2;
		public const int ACC_PROTECTED = 4;
		public const int ACC_STATIC = 8;
		public const int ACC_FINAL = 16;
		public const int ACC_SUPER = 32;
		public const int ACC_INTERFACE = 512;
		public const int ACC_ABSTRACT = 1024;
		public const int ILOAD = 21;
		public const int LLOAD = 22;
		public const int DLOAD = 24;
		public const int ALOAD = 25;
		public const int IADD = 96;
		public const int ISUB = 100;
		public const int IAND = 126;
		public const int LCMP = 148;
		public const int FCMPL = 149;
		public const int FCMPG = 150;
		public const int DCMPL = 151;
		public const int DCMPG = 152;
		public const int IFEQ = 153;
		public const int IFNE = 154;
		public const int IFLT = 155;
		public const int IFGE = 156;
		public const int IFGT = 157;
		public const int IFLE = 158;
		public const int IF_ICMPEQ = 159;
		public const int IF_ICMPNE = 160;
		public const int IF_ICMPLT = 161;
		public const int IF_ICMPGE = 162;
		public const int IF_ICMPGT = 163;
		public const int IF_ICMPLE = 164;
		public const int IF_ACMPEQ = 165;
		public const int IF_ACMPNE = 166;
		public const int GOTO = 167;
		public const int RETURN = 177;
		public const int INVOKESTATIC = 184;
		public const int IFNULL = 198;
		public const int IFNONNULL = 199;

		public static class __Fields
		{
			public const int ASM5 = Opcodes.ASM5;
			public const int V1_5 = Opcodes.V1_5;
			public const int ACC_PUBLIC = Opcodes.ACC_PUBLIC;
			public const int ACC_PRIVATE = Opcodes.ACC_PRIVATE;
			public const int ACC_STATIC = Opcodes.ACC_STATIC;
			public const int ACC_FINAL = Opcodes.ACC_FINAL;
			public const int ACC_SUPER = Opcodes.ACC_SUPER;
			public const int IFEQ = Opcodes.IFEQ;
			public const int IFNE = Opcodes.IFNE;
			public const int IFLE = Opcodes.IFLE;
			public const int IFGE = Opcodes.IFGE;
			public const int GOTO = Opcodes.GOTO;
		}
	}
}
