// Stand-in for the Java class library's java.io.BufferedInputStream: reads are passed on to the wrapped stream.
namespace java.io
{
	public class BufferedInputStream : FilterInputStream
	{
		public BufferedInputStream(InputStream @in) : base(@in)
		{
		}
	}
}
