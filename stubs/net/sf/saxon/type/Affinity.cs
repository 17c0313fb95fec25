// Stand-in for the base engine's Affinity: the relationships between two types that
// TypeHierarchy.relationship answers with.
namespace net.sf.saxon.type
{
	public class Affinity : java.lang.Object
	{
		public const int SAME_TYPE = 0;
		public const int SUBSUMES = 1;
		public const int SUBSUMED_BY = 2;
		public const int OVERLAPS = 3;
		public const int DISJOINT = 4;
	}
}
