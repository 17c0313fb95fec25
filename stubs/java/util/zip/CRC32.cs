// Stand-in for the Java class library's java.util.zip.CRC32: the table-driven CRC-32 of zip files.
namespace java.util.zip
{
	public class CRC32 : java.lang.Object
	{
		private uint crc;

		public virtual void update(int b)
		{
			update(new byte[] { (byte)b }, 0, 1);
		}

		public virtual void update(byte[] b)
		{
			update(b, 0, b.Length);
		}

		public virtual void update(byte[] b, int off, int len)
		{
			crc = combine(crc, b, off, len);
		}

		private static readonly uint[] table = makeTable();

		private static uint[] makeTable()
		{
			uint[] t = new uint[256];
			for (uint n = 0; n < 256; n++)
			{
				uint c = n;
				for (int k = 0; k < 8; k++)
				{
					c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
				}
				t[n] = c;
			}
			return t;
		}

		private static uint combine(uint crc, byte[] b, int off, int len)
		{
			uint c = crc ^ 0xFFFFFFFFu;
			for (int i = off; i < off + len; i++)
			{
				c = table[(c ^ b[i]) & 0xFF] ^ (c >> 8);
			}
			return c ^ 0xFFFFFFFFu;
		}

		public virtual long getValue()
		{
			return crc;
		}

		public virtual void reset()
		{
			crc = 0;
		}
	}
}
