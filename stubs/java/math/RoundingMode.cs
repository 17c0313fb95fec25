// Stand-in for the Java class library's java.math.RoundingMode.
namespace java.math
{
	public sealed class RoundingMode : java.lang.Enum
	{
		public static readonly RoundingMode UP = new RoundingMode("UP", 0);
		public static readonly RoundingMode DOWN = new RoundingMode("DOWN", 1);
		public static readonly RoundingMode CEILING = new RoundingMode("CEILING", 2);
		public static readonly RoundingMode FLOOR = new RoundingMode("FLOOR", 3);
		public static readonly RoundingMode HALF_UP = new RoundingMode("HALF_UP", 4);
		public static readonly RoundingMode HALF_DOWN = new RoundingMode("HALF_DOWN", 5);
		public static readonly RoundingMode HALF_EVEN = new RoundingMode("HALF_EVEN", 6);
		public static readonly RoundingMode UNNECESSARY = new RoundingMode("UNNECESSARY", 7);

		private RoundingMode(string name, int ordinal) : base(name, ordinal)
		{
		}
	}
}
