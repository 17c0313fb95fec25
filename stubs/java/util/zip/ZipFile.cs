// Stand-in for the Java class library's java.util.zip.ZipFile, over .NET's ZipArchive.
namespace java.util.zip
{
	public class ZipFile : java.lang.Object, java.io.Closeable
	{
		private readonly string name;
		private readonly global::System.IO.Compression.ZipArchive archive;

		public ZipFile(string name)
		{
			this.name = name;
			try
			{
				archive = global::System.IO.Compression.ZipFile.OpenRead(name);
			}
			catch (global::System.IO.InvalidDataException e)
			{
				throw new ZipException(e.Message, e);
			}
			catch (global::System.IO.IOException e)
			{
				throw new java.io.IOException(e.Message, e);
			}
		}

		public ZipFile(java.io.File file) : this(file.getPath())
		{
		}

		public virtual string getName()
		{
			return name;
		}

		public virtual ZipEntry getEntry(string entryName)
		{
			// Exact name only; Java also finds a directory entry when its name is given without
			// the trailing slash.
			global::System.IO.Compression.ZipArchiveEntry e = archive.GetEntry(entryName);
			return e == null ? null : ZipEntry.of(e);
		}

		public virtual java.io.InputStream getInputStream(ZipEntry entry)
		{
			global::System.IO.Compression.ZipArchiveEntry e = archive.GetEntry(entry.getName());
			return e == null ? null : java.io.InputStream.wrap(e.Open());
		}

		public virtual Enumeration entries()
		{
			java.util.ArrayList list = new java.util.ArrayList();
			foreach (global::System.IO.Compression.ZipArchiveEntry e in archive.Entries)
			{
				list.add(ZipEntry.of(e));
			}
			return Collections.enumeration(list);
		}

		public virtual int size()
		{
			return archive.Entries.Count;
		}

		public virtual void close()
		{
			archive.Dispose();
		}
	}
}
