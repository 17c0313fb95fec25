// Stand-in for the Java class library's java.lang.Math, over .NET's Math.
namespace java.lang
{
	public sealed class Math : Object
	{
		private Math()
		{
		}

		public const double PI = global::System.Math.PI;
		public const double E = global::System.Math.E;

		public static int abs(int a) { return a < 0 ? -a : a; }
		public static long abs(long a) { return a < 0 ? -a : a; }
		public static double abs(double a) { return global::System.Math.Abs(a); }
		public static float abs(float a) { return global::System.Math.Abs(a); }
		public static int max(int a, int b) { return global::System.Math.Max(a, b); }
		public static long max(long a, long b) { return global::System.Math.Max(a, b); }
		public static double max(double a, double b) { return global::System.Math.Max(a, b); }
		public static float max(float a, float b) { return global::System.Math.Max(a, b); }
		public static int min(int a, int b) { return global::System.Math.Min(a, b); }
		public static long min(long a, long b) { return global::System.Math.Min(a, b); }
		public static double min(double a, double b) { return global::System.Math.Min(a, b); }
		public static float min(float a, float b) { return global::System.Math.Min(a, b); }
		public static double floor(double a) { return global::System.Math.Floor(a); }
		public static double ceil(double a) { return global::System.Math.Ceiling(a); }
		public static double rint(double a) { return global::System.Math.Round(a, global::System.MidpointRounding.ToEven); }
		/// <summary>
		/// Unlike Java, which gives 0 for NaN and clamps at the long limits, the cast here decides
		/// those cases.
		/// </summary>
		public static long round(double a) { return (long)global::System.Math.Floor(a + 0.5); }
		public static int round(float a) { return (int)global::System.Math.Floor(a + 0.5f); }
		public static double sqrt(double a) { return global::System.Math.Sqrt(a); }
		public static double pow(double a, double b) { return global::System.Math.Pow(a, b); }
		public static double exp(double a) { return global::System.Math.Exp(a); }
		public static double log(double a) { return global::System.Math.Log(a); }
		public static double log10(double a) { return global::System.Math.Log10(a); }
		public static double sin(double a) { return global::System.Math.Sin(a); }
		public static double cos(double a) { return global::System.Math.Cos(a); }
		public static double tan(double a) { return global::System.Math.Tan(a); }
		public static double asin(double a) { return global::System.Math.Asin(a); }
		public static double acos(double a) { return global::System.Math.Acos(a); }
		public static double atan(double a) { return global::System.Math.Atan(a); }
		public static double atan2(double y, double x) { return global::System.Math.Atan2(y, x); }
		public static double signum(double a) { return double.IsNaN(a) || a == 0 ? a : global::System.Math.Sign(a); }
		public static double random() { return global::System.Random.Shared.NextDouble(); }
		/// <summary>
		/// C# division throws OverflowException for MIN_VALUE / -1, where Java returns MIN_VALUE.
		/// </summary>
		public static int floorDiv(int a, int b) { int q = a / b; return (a % b != 0 && ((a ^ b) < 0)) ? q - 1 : q; }
		public static int floorMod(int a, int b) { return a - floorDiv(a, b) * b; }
		public static long floorDiv(long a, long b) { long q = a / b; return (a % b != 0 && ((a ^ b) < 0)) ? q - 1 : q; }
		public static long floorMod(long a, long b) { return a - floorDiv(a, b) * b; }
		public static int addExact(int a, int b) { return checked(a + b); }
		public static long addExact(long a, long b) { return checked(a + b); }
		public static int multiplyExact(int a, int b) { return checked(a * b); }
		public static long multiplyExact(long a, long b) { return checked(a * b); }
		public static int toIntExact(long a) { return checked((int)a); }
	}
}
