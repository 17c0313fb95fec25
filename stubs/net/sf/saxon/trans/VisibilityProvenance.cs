// Stand-in for the base engine's VisibilityProvenance: the members that the files call or override.
namespace net.sf.saxon.trans
{
	public class VisibilityProvenance : java.lang.Object
	{
		public const int DEFAULTED = 1;
	}
}
