// Stand-in for the base engine's StaticProperty: the members that the files call or override.
namespace net.sf.saxon.expr
{
	public class StaticProperty : java.lang.Object
	{
		// Cardinalities are bit sets of zero, one and many, with the values the files use as numbers
		// (16384 exactly one, 24576 zero or one, 57344 zero or more).
		public const int ALLOWS_MANY = 1 << 15;

		public const int ALLOWS_ONE = 1 << 14;

		public const int ALLOWS_ONE_OR_MORE = (1 << 14) | (1 << 15);

		public const int ALLOWS_ZERO = 1 << 13;

		public const int ALLOWS_ZERO_OR_MORE = (1 << 13) | (1 << 14) | (1 << 15);

		public const int ALLOWS_ZERO_OR_ONE = (1 << 13) | (1 << 14);

		public const int DEPENDS_ON_CONTEXT_ITEM = 1 << 2;

		public const int DEPENDS_ON_FOCUS = 1 << 3;

		public const int DEPENDS_ON_LAST = 1 << 4;

		public const int DEPENDS_ON_POSITION = 1 << 5;

		public const int EMPTY = 1 << 13;

		public const int EXACTLY_ONE = 1 << 14;

		public const int NO_NODES_NEWLY_CREATED = 1 << 6;
	}
}
