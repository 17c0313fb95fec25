// Stand-in for the base engine's IntSetPredicate: the members that the files call or override.
namespace net.sf.saxon.z
{
	public class IntSetPredicate : java.lang.Object
	{
		public static global::java.util.function.IntPredicate ALWAYS_FALSE;
	}
}
