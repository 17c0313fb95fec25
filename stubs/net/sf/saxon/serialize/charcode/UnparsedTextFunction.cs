// Stand-in for the base engine's UnparsedTextFunction: reads a text resource to its end.
namespace net.sf.saxon.serialize.charcode
{
	public class UnparsedTextFunction : java.lang.Object
	{
		// The whole text, less a leading byte-order mark; a character that the checker refuses is
		// an error.
		public static global::java.lang.CharSequence readFile(object arg0, global::java.io.Reader reader1)
		{
			global::java.util.function.IntPredicate checker = (global::java.util.function.IntPredicate)arg0;
			global::System.Text.StringBuilder text = new global::System.Text.StringBuilder();
			char[] buffer = new char[4096];
			int n;
			while ((n = reader1.read(buffer, 0, buffer.Length)) > 0)
			{
				text.Append(buffer, 0, n);
			}
			if (text.Length > 0 && text[0] == '\uFEFF')
			{
				text.Remove(0, 1);
			}
			string s = text.ToString();
			for (int i = 0; i < s.Length; i += char.IsSurrogatePair(s, i) ? 2 : 1)
			{
				int c = char.ConvertToUtf32(s, i);
				if (!checker.test(c))
				{
					throw new net.sf.saxon.trans.XPathException("The text contains a character not allowed in XML (decimal " + c + ")", "FOUT1190");
				}
			}
			return global::java.lang.CharSequence.Cast(s);
		}
	}
}
