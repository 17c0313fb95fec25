// Stand-in for the base engine's UTF8CharacterSet: the UTF-8 encoding of characters.
namespace net.sf.saxon.serialize.charcode
{
	public class UTF8CharacterSet : java.lang.Object
	{
		// Writes the UTF-8 bytes of the character in, taken with in2 when the two form a surrogate
		// pair, to @out, and returns how many bytes were written.
		public static int getUTF8Encoding(char @in, char in2, byte[] @out)
		{
			string s = char.IsHighSurrogate(@in) && char.IsLowSurrogate(in2) ? new string(new char[] { @in, in2 }) : @in.ToString();
			byte[] bytes = global::System.Text.Encoding.UTF8.GetBytes(s);
			global::System.Array.Copy(bytes, @out, bytes.Length);
			return bytes.Length;
		}
	}
}
