// Stand-in for the Java class library's java.lang.Void.
namespace java.lang
{
	public sealed class Void : Object
	{
		public static readonly Class TYPE = Class.of(typeof(void));

		private Void()
		{
		}
	}
}
