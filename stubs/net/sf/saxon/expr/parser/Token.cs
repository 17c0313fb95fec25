// Stand-in for the base engine's Token: the members that the files call or override. Codes the
// layer writes as numbers (QuickXPathParser's table, the parsers, the compilers) have those numbers;
// DIV, IDIV, IS and PRECEDES, which it never writes so, have numbers it gives no other token.
namespace net.sf.saxon.expr.parser
{
	public class Token : java.lang.Object
	{
		public const int AS = 71;

		public const int COMMA = 7;

		public static string[] debugNames = new string[256];

		public const int DIV = 9;

		public const int DOLLAR = 21;

		public const int EOF = 0;

		public const int EQUALS = 6;

		public const int EXCEPT = 24;

		public const int FEQ = 50;

		public const int FGE = 54;

		public const int FGT = 52;

		public const int FLE = 55;

		public const int FLT = 53;

		public const int FNE = 51;

		public const int FOLLOWS = 14;

		public const int IDIV = 10;

		public const int INTERSECT = 23;

		public const int IS = 11;

		public const int MINUS = 18;

		public const int MOD = 19;

		public const int MULT = 17;

		public const int NAME = 201;

		public const int NE = 22;

		public const int NUMBER = 209;

		public const int PLUS = 15;

		public const int PRECEDES = 12;

		public const int QMARK = 213;

		public const int RCURLY = 215;

		public const int RPAR = 204;

		public const int SLASH = 2;

		public const int SLASH_SLASH = 8;

		public const int SOME = 32;

		public const int STAR = 207;

		public static string[] tokens = new string[256];

		public const int UNION = 1;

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
