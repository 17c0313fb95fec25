// Stand-in for the Java class library's java.nio.ByteBuffer, over a byte array.
namespace java.nio
{
	public class ByteBuffer : Buffer
	{
		private readonly byte[] data;

		private ByteBuffer(byte[] data, int offset, int length) : base(offset, offset + length, data.Length)
		{
			this.data = data;
		}

		public static ByteBuffer wrap(byte[] data)
		{
			return new ByteBuffer(data, 0, data.Length);
		}

		public static ByteBuffer wrap(byte[] data, int offset, int length)
		{
			return new ByteBuffer(data, offset, length);
		}

		public static ByteBuffer allocate(int capacity)
		{
			return new ByteBuffer(new byte[capacity], 0, capacity);
		}

		public byte[] array()
		{
			return data;
		}

		public byte get()
		{
			// Ignores the limit; Java throws BufferUnderflowException past it.
			byte b = data[position()];
			position(position() + 1);
			return b;
		}
	}
}
