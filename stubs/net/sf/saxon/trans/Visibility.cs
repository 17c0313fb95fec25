// Stand-in for the base engine's Visibility: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class Visibility : java.lang.Object
	{
		public static readonly net.sf.saxon.trans.Visibility FINAL;

		public const int PRIVATE = 1;

		public static readonly net.sf.saxon.trans.Visibility PUBLIC;
	}
}
