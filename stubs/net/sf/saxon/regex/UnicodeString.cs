// Stand-in for the base engine's UnicodeString: a string addressed by code points.
namespace net.sf.saxon.regex
{
	public class UnicodeString : java.lang.Object
	{
		private readonly int[] codePoints;

		private UnicodeString(int[] codePoints)
		{
			this.codePoints = codePoints;
		}

		public static UnicodeString makeUnicodeString(global::java.lang.CharSequence value)
		{
			string s = value.ToString();
			global::System.Collections.Generic.List<int> cps = new global::System.Collections.Generic.List<int>();
			for (int i = 0; i < s.Length; i += char.IsSurrogatePair(s, i) ? 2 : 1)
			{
				cps.Add(char.ConvertToUtf32(s, i));
			}
			return new UnicodeString(cps.ToArray());
		}

		public virtual int uLength()
		{
			return codePoints.Length;
		}
	}
}
