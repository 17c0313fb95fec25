// Stand-in for the Java class library's java.util.zip.ZipEntry.
namespace java.util.zip
{
	public class ZipEntry : java.lang.Object, java.lang.Cloneable
	{
		public const int STORED = 0;
		public const int DEFLATED = 8;

		private readonly string name;
		private long size = -1;
		private long compressedSize = -1;
		private long crc = -1;
		private long time = -1;
		private int method = -1;
		private string comment;

		public ZipEntry(string name)
		{
			this.name = name;
		}

		public ZipEntry(ZipEntry e)
		{
			name = e.name;
			size = e.size;
			compressedSize = e.compressedSize;
			crc = e.crc;
			time = e.time;
			method = e.method;
			comment = e.comment;
		}

		public virtual string getName()
		{
			return name;
		}

		public virtual bool isDirectory()
		{
			return name.EndsWith("/");
		}

		public virtual long getSize()
		{
			return size;
		}

		public virtual void setSize(long size)
		{
			this.size = size;
		}

		public virtual long getCompressedSize()
		{
			return compressedSize;
		}

		public virtual void setCompressedSize(long size)
		{
			compressedSize = size;
		}

		public virtual long getCrc()
		{
			return crc;
		}

		public virtual void setCrc(long crc)
		{
			this.crc = crc;
		}

		public virtual long getTime()
		{
			return time;
		}

		public virtual void setTime(long time)
		{
			this.time = time;
		}

		public virtual int getMethod()
		{
			return method;
		}

		public virtual void setMethod(int method)
		{
			this.method = method;
		}

		public virtual string getComment()
		{
			return comment;
		}

		public virtual void setComment(string comment)
		{
			this.comment = comment;
		}

		public override string toString()
		{
			return name;
		}

		internal static ZipEntry of(global::System.IO.Compression.ZipArchiveEntry e)
		{
			ZipEntry z = new ZipEntry(e.FullName);
			z.size = e.Length;
			z.compressedSize = e.CompressedLength;
			z.crc = e.Crc32;
			z.time = e.LastWriteTime.ToUnixTimeMilliseconds();
			// Guessed from the sizes, because the entry's method is not read; Java reports the
			// method recorded in the archive.
			z.method = e.CompressedLength == e.Length && !e.FullName.EndsWith("/") ? STORED : DEFLATED;
			z.comment = e.Comment;
			return z;
		}
	}
}
