// Stand-in for the Java class library's java.nio.channels.FileChannel: the size and transfer members
// these files use, over a .NET FileStream.
namespace java.nio.channels
{
	public class FileChannel : java.lang.Object, java.io.Closeable
	{
		private readonly global::System.IO.FileStream stream;

		public FileChannel(global::System.IO.FileStream stream)
		{
			this.stream = stream;
		}

		public virtual long size()
		{
			return stream.Length;
		}

		public virtual long position()
		{
			return stream.Position;
		}

		public virtual long transferFrom(FileChannel src, long position, long count)
		{
			// Moves this channel's position, unlike Java, which leaves it unchanged.
			stream.Position = position;
			long before = src.stream.Position;
			byte[] buffer = new byte[81920];
			long done = 0;
			while (done < count)
			{
				int n = src.stream.Read(buffer, 0, (int)global::System.Math.Min(buffer.Length, count - done));
				if (n <= 0)
				{
					break;
				}
				stream.Write(buffer, 0, n);
				done += n;
			}
			return done;
		}

		public virtual long transferTo(long position, long count, FileChannel target)
		{
			stream.Position = position;
			return target.transferFrom(this, target.stream.Position, count);
		}

		public virtual void close()
		{
			stream.Dispose();
		}
	}
}
