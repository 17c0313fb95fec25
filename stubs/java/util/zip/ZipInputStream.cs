// Stand-in for the Java class library's java.util.zip.ZipInputStream: reads the whole archive, then
// hands out its entries in order through .NET's ZipArchive.
namespace java.util.zip
{
	public class ZipInputStream : java.io.InputStream
	{
		private readonly java.io.InputStream input;
		private global::System.IO.Compression.ZipArchive archive;
		private int next;
		private global::System.IO.Stream current;

		public ZipInputStream(java.io.InputStream input)
		{
			this.input = input;
		}

		private void open()
		{
			if (archive != null)
			{
				return;
			}
			// Reads the whole input into memory before the first entry; Java's stream reads
			// entries as it goes.
			global::System.IO.MemoryStream buffer = new global::System.IO.MemoryStream();
			byte[] chunk = new byte[8192];
			int n;
			while ((n = input.read(chunk, 0, chunk.Length)) > 0)
			{
				buffer.Write(chunk, 0, n);
			}
			buffer.Position = 0;
			try
			{
				archive = new global::System.IO.Compression.ZipArchive(buffer, global::System.IO.Compression.ZipArchiveMode.Read);
			}
			catch (global::System.IO.InvalidDataException e)
			{
				throw new ZipException(e.Message, e);
			}
		}

		public virtual ZipEntry getNextEntry()
		{
			open();
			closeEntry();
			if (next >= archive.Entries.Count)
			{
				return null;
			}
			global::System.IO.Compression.ZipArchiveEntry e = archive.Entries[next++];
			try
			{
				current = e.Open();
			}
			catch (global::System.IO.InvalidDataException ex)
			{
				throw new ZipException(ex.Message, ex);
			}
			return ZipEntry.of(e);
		}

		public virtual void closeEntry()
		{
			current?.Dispose();
			current = null;
		}

		public override int read()
		{
			return current == null ? -1 : current.ReadByte();
		}

		public override int read(byte[] b, int off, int len)
		{
			if (current == null)
			{
				return -1;
			}
			int n = current.Read(b, off, len);
			return n == 0 && len > 0 ? -1 : n;
		}

		public override void close()
		{
			closeEntry();
			archive?.Dispose();
			input.close();
		}
	}
}
