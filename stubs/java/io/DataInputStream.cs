// Stand-in for the Java class library's java.io.DataInputStream: reads what DataOutputStream writes.
namespace java.io
{
	public class DataInputStream : FilterInputStream
	{
		public DataInputStream(InputStream @in) : base(@in)
		{
		}

		public virtual int readUnsignedByte()
		{
			int b = @in.read();
			if (b < 0)
			{
				throw new EOFException();
			}
			return b;
		}

		public virtual byte readByte()
		{
			return (byte)readUnsignedByte();
		}

		public virtual bool readBoolean()
		{
			return readUnsignedByte() != 0;
		}

		public virtual int readUnsignedShort()
		{
			int hi = readUnsignedByte();
			return hi << 8 | readUnsignedByte();
		}

		public virtual short readShort()
		{
			return (short)readUnsignedShort();
		}

		public virtual int readInt()
		{
			int hi = readUnsignedShort();
			return hi << 16 | readUnsignedShort();
		}

		public virtual long readLong()
		{
			long hi = readInt();
			return hi << 32 | (readInt() & 0xffffffffL);
		}

		public virtual void readFully(byte[] b)
		{
			for (int i = 0; i < b.Length; i++)
			{
				b[i] = (byte)readUnsignedByte();
			}
		}

		public virtual string readUTF()
		{
			byte[] bytes = new byte[readUnsignedShort()];
			readFully(bytes);
			global::System.Text.StringBuilder sb = new global::System.Text.StringBuilder(bytes.Length);
			for (int i = 0; i < bytes.Length; i++)
			{
				int c = bytes[i];
				if (c < 0x80)
				{
					sb.Append((char)c);
				}
				else if ((c & 0xe0) == 0xc0 && i + 1 < bytes.Length)
				{
					// Continuation bytes are not checked to start with binary 10, which Java
					// rejects with UTFDataFormatException.
					sb.Append((char)((c & 0x1f) << 6 | (bytes[++i] & 0x3f)));
				}
				else if ((c & 0xf0) == 0xe0 && i + 2 < bytes.Length)
				{
					int c2 = bytes[++i];
					sb.Append((char)((c & 0x0f) << 12 | (c2 & 0x3f) << 6 | (bytes[++i] & 0x3f)));
				}
				else
				{
					throw new UTFDataFormatException("malformed input around byte " + i);
				}
			}
			return sb.ToString();
		}
	}
}
