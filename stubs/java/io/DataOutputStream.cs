// Stand-in for the Java class library's java.io.DataOutputStream: big-endian numbers and modified UTF-8 strings.
namespace java.io
{
	public class DataOutputStream : FilterOutputStream
	{
		public DataOutputStream(OutputStream @out) : base(@out)
		{
		}

		public virtual void writeByte(int v)
		{
			@out.write(v & 0xff);
		}

		public virtual void writeBoolean(bool v)
		{
			writeByte(v ? 1 : 0);
		}

		public virtual void writeShort(int v)
		{
			writeByte(v >> 8);
			writeByte(v);
		}

		public virtual void writeInt(int v)
		{
			writeShort(v >> 16);
			writeShort(v);
		}

		public virtual void writeLong(long v)
		{
			writeInt((int)(v >> 32));
			writeInt((int)v);
		}

		public virtual void writeUTF(string s)
		{
			global::System.Collections.Generic.List<byte> bytes = new global::System.Collections.Generic.List<byte>(s.Length);
			foreach (char c in s)
			{
				if (c >= 1 && c <= 0x7f)
				{
					bytes.Add((byte)c);
				}
				else if (c <= 0x7ff)
				{
					bytes.Add((byte)(0xc0 | (c >> 6)));
					bytes.Add((byte)(0x80 | (c & 0x3f)));
				}
				else
				{
					bytes.Add((byte)(0xe0 | (c >> 12)));
					bytes.Add((byte)(0x80 | ((c >> 6) & 0x3f)));
					bytes.Add((byte)(0x80 | (c & 0x3f)));
				}
			}
			if (bytes.Count > 65535)
			{
				throw new UTFDataFormatException("encoded string too long: " + bytes.Count + " bytes");
			}
			writeShort(bytes.Count);
			write(bytes.ToArray(), 0, bytes.Count);
		}
	}
}
