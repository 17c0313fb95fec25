// Stand-in for the bytecode library's ClassReader: holds the bytes of a class file and reads its
// header.
namespace org.objectweb.asm
{
	public class ClassReader : java.lang.Object
	{
		public readonly byte[] b;

		public ClassReader(byte[] classFile)
		{
			b = classFile;
		}

		internal int readUnsignedShort(int offset)
		{
			return ((b[offset] & 0xFF) << 8) | (b[offset + 1] & 0xFF);
		}

		internal int readInt(int offset)
		{
			return (readUnsignedShort(offset) << 16) | readUnsignedShort(offset + 2);
		}
	}
}
