// Stand-in for the Java class library's java.nio.charset.CharsetEncoder, over a .NET encoding.
namespace java.nio.charset
{
	public class CharsetEncoder : java.lang.Object
	{
		private readonly Charset cs;

		internal CharsetEncoder(Charset cs)
		{
			this.cs = cs;
		}

		public Charset charset()
		{
			return cs;
		}

		public bool canEncode(char c)
		{
			return canEncode(java.lang.Character.toString(c));
		}

		public bool canEncode(java.lang.CharSequence cs)
		{
			global::System.Text.Encoding strict = global::System.Text.Encoding.GetEncoding(this.cs.encoding().CodePage, global::System.Text.EncoderFallback.ExceptionFallback, global::System.Text.DecoderFallback.ExceptionFallback);
			try
			{
				strict.GetByteCount(cs.toString());
				return true;
			}
			catch (global::System.Text.EncoderFallbackException)
			{
				return false;
			}
		}

		public float maxBytesPerChar()
		{
			// UTF-8 gives 6 here; Java gives 3.
			return cs.encoding().GetMaxByteCount(1);
		}
	}
}
