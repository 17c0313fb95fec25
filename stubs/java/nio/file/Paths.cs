// Stand-in for the Java class library's java.nio.file.Paths.
namespace java.nio.file
{
	public static class Paths
	{
		public static Path get(string first, params string[] more)
		{
			return new Path(more.Length == 0 ? first : global::System.IO.Path.Combine(global::System.Linq.Enumerable.ToArray(global::System.Linq.Enumerable.Prepend(more, first))));
		}
	}
}
