// Stand-in for the base engine's Token: the members that the files call or override.
namespace net.sf.saxon.expr.parser
{
	public class Token : java.lang.Object
	{
		public const int AS = 1;

		public const int COMMA = 2;

		public static string[] debugNames = new string[256];

		public const int DIV = 3;

		public const int DOLLAR = 4;

		public const int EOF = 5;

		public const int EQUALS = 6;

		public const int EXCEPT = 7;

		public const int FEQ = 8;

		public const int FGE = 9;

		public const int FGT = 10;

		public const int FLE = 11;

		public const int FLT = 12;

		public const int FNE = 13;

		public const int FOLLOWS = 14;

		public const int IDIV = 15;

		public const int INTERSECT = 16;

		public const int IS = 17;

		public const int MINUS = 18;

		public const int MOD = 19;

		public const int MULT = 20;

		public const int NAME = 21;

		public const int NE = 22;

		public const int NUMBER = 23;

		public const int PLUS = 24;

		public const int PRECEDES = 25;

		public const int QMARK = 26;

		public const int RCURLY = 27;

		public const int RPAR = 28;

		public const int SLASH = 29;

		public const int SLASH_SLASH = 30;

		public const int SOME = 31;

		public const int STAR = 32;

		public static string[] tokens = new string[256];

		public const int UNION = 33;

		public static int inverse(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Token.inverse is not available in the engine stand-in");
		}

		public static bool isOrderedOperator(int arg0)
		{
			throw new net.sf.saxon.trans.XPathException("Token.isOrderedOperator is not available in the engine stand-in");
		}
	}
}
