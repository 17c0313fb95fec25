// Stand-in for the Java class library's java.nio.CharBuffer, over a char array.
namespace java.nio
{
	public class CharBuffer : Buffer, java.lang.CharSequence.__Interface
	{
		private readonly char[] data;

		private CharBuffer(char[] data, int offset, int length) : base(offset, offset + length, data.Length)
		{
			this.data = data;
		}

		public static CharBuffer wrap(char[] data)
		{
			return new CharBuffer(data, 0, data.Length);
		}

		public static CharBuffer wrap(char[] data, int offset, int length)
		{
			return new CharBuffer(data, offset, length);
		}

		public static CharBuffer allocate(int capacity)
		{
			return new CharBuffer(new char[capacity], 0, capacity);
		}

		public char[] array()
		{
			return data;
		}

		public CharBuffer put(string s)
		{
			if (s.Length > remaining())
			{
				throw new BufferOverflowException();
			}
			s.CopyTo(0, data, position(), s.Length);
			position(position() + s.Length);
			return this;
		}

		public int length()
		{
			return remaining();
		}

		public char charAt(int index)
		{
			// Unchecked against the limit, unlike Java, which throws IndexOutOfBoundsException.
			return data[position() + index];
		}

		public java.lang.CharSequence subSequence(int start, int end)
		{
			return new string(data, position() + start, end - start);
		}

		public override string toString()
		{
			return new string(data, position(), remaining());
		}
	}
}
