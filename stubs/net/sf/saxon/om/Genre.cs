// Stand-in for the base engine's Genre: the members that the files call or override.
namespace net.sf.saxon.om
{
	public class Genre : java.lang.Object
	{
		public static readonly Genre ATOMIC = new Genre();

		public static readonly Genre MAP = new Genre();
	}
}
