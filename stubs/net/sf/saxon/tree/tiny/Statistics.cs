// Stand-in for the base engine's Statistics: the members that the files call or override.
namespace net.sf.saxon.tree.tiny
{
	public class Statistics : java.lang.Object
	{
		public Statistics()
		{
		}

		public Statistics(int arg0, int arg1, int arg2, int arg3)
		{
		}

		public const int SMALL_DOCUMENT_STATISTICS = 1;

		public const int TEMPORARY_TREE_STATISTICS = 2;
	}
}
