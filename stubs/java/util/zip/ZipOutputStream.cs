// Stand-in for the Java class library's java.util.zip.ZipOutputStream, writing through .NET's ZipArchive.
namespace java.util.zip
{
	public class ZipOutputStream : java.io.OutputStream
	{
		public const int STORED = ZipEntry.STORED;
		public const int DEFLATED = ZipEntry.DEFLATED;

		private readonly java.io.OutputStream output;
		private readonly global::System.IO.Compression.ZipArchive archive;
		private global::System.IO.Stream current;
		private int method = DEFLATED;
		private int level = -1;
		private int entries;

		public ZipOutputStream(java.io.OutputStream output)
		{
			this.output = output;
			archive = new global::System.IO.Compression.ZipArchive(new Sink(output), global::System.IO.Compression.ZipArchiveMode.Create, true);
		}

		public virtual void setMethod(int method)
		{
			this.method = method;
		}

		public virtual void setLevel(int level)
		{
			this.level = level;
		}

		public virtual void putNextEntry(ZipEntry e)
		{
			closeEntry();
			int m = e.getMethod() >= 0 ? e.getMethod() : method;
			global::System.IO.Compression.CompressionLevel cl = m == STORED || level == 0 ? global::System.IO.Compression.CompressionLevel.NoCompression
				: level >= 0 && level < 5 ? global::System.IO.Compression.CompressionLevel.Fastest : global::System.IO.Compression.CompressionLevel.Optimal;
			global::System.IO.Compression.ZipArchiveEntry entry = archive.CreateEntry(e.getName(), cl);
			if (e.getTime() >= 0)
			{
				entry.LastWriteTime = global::System.DateTimeOffset.FromUnixTimeMilliseconds(e.getTime());
			}
			current = entry.Open();
			entries++;
		}

		public virtual void closeEntry()
		{
			current?.Dispose();
			current = null;
		}

		public override void write(int b)
		{
			// With no current entry this throws NullReferenceException; Java throws ZipException.
			current.WriteByte((byte)b);
		}

		public override void write(byte[] b, int off, int len)
		{
			if (current == null)
			{
				throw new ZipException("no current ZIP entry");
			}
			current.Write(b, off, len);
		}

		/// <summary>
		/// Writes no central directory, so the archive is complete only once close disposes it,
		/// unlike Java's finish.
		/// </summary>
		public virtual void finish()
		{
			closeEntry();
			if (entries == 0)
			{
				throw new ZipException("ZIP file must have at least one entry");
			}
		}

		public override void close()
		{
			finish();
			archive.Dispose();
			output.close();
		}

		// A write-only .NET stream over the Java output stream.
		private sealed class Sink : global::System.IO.Stream
		{
			private readonly java.io.OutputStream output;
			private long written;

			internal Sink(java.io.OutputStream output)
			{
				this.output = output;
			}

			public override void Write(byte[] buffer, int offset, int count)
			{
				output.write(buffer, offset, count);
				written += count;
			}

			public override bool CanRead => false;
			public override bool CanSeek => false;
			public override bool CanWrite => true;
			public override long Length => written;
			public override long Position { get => written; set => throw new global::System.NotSupportedException(); }
			public override void Flush() => output.flush();
			public override int Read(byte[] buffer, int offset, int count) => throw new global::System.NotSupportedException();
			public override long Seek(long offset, global::System.IO.SeekOrigin origin) => throw new global::System.NotSupportedException();
			public override void SetLength(long value) => throw new global::System.NotSupportedException();
		}
	}
}
