// Stand-in for the base engine's TreeStatistics: the size statistics a configuration keeps for each
// kind of tree it builds.
namespace net.sf.saxon.tree.tiny
{
	public class TreeStatistics : java.lang.Object
	{
		public Statistics SOURCE_DOCUMENT_STATISTICS = new Statistics();

		public Statistics TEMPORARY_TREE_STATISTICS = new Statistics();

		public Statistics EXPRESSION_TREE_STATISTICS = new Statistics();

		public Statistics TINY_TREE_STATISTICS = new Statistics();

		public net.sf.saxon.tree.tiny.Statistics gjj;
	}
}
