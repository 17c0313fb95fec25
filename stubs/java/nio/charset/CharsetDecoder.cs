// Stand-in for the Java class library's java.nio.charset.CharsetDecoder, over a .NET decoder.
namespace java.nio.charset
{
	public class CharsetDecoder : java.lang.Object
	{
		private readonly Charset cs;
		private CodingErrorAction malformed = CodingErrorAction.REPORT;
		private CodingErrorAction unmappable = CodingErrorAction.REPORT;

		internal CharsetDecoder(Charset cs)
		{
			this.cs = cs;
		}

		public Charset charset()
		{
			return cs;
		}

		public CharsetDecoder onMalformedInput(CodingErrorAction action)
		{
			malformed = action;
			return this;
		}

		public CharsetDecoder onUnmappableCharacter(CodingErrorAction action)
		{
			unmappable = action;
			return this;
		}

		public CharsetDecoder reset()
		{
			return this;
		}

		// A .NET encoding that reports bad input when asked to, else replaces it.
		internal global::System.Text.Encoding strict()
		{
			return malformed == CodingErrorAction.REPORT
				? global::System.Text.Encoding.GetEncoding(cs.encoding().CodePage, global::System.Text.EncoderFallback.ExceptionFallback, global::System.Text.DecoderFallback.ExceptionFallback)
				: cs.encoding();
		}

		/// <summary>
		/// endOfInput is ignored here.
		/// </summary>
		public CoderResult decode(java.nio.ByteBuffer input, java.nio.CharBuffer output, bool endOfInput)
		{
			try
			{
				string s = strict().GetString(input.array(), input.position(), input.remaining());
				// On overflow nothing is written or consumed; Java decodes what fits first.
				if (s.Length > output.remaining())
				{
					return CoderResult.OVERFLOW;
				}
				input.position(input.limit());
				output.put(s);
				return CoderResult.UNDERFLOW;
			}
			catch (global::System.Text.DecoderFallbackException e)
			{
				return CoderResult.malformedForLength(global::System.Math.Max(1, e.BytesUnknown?.Length ?? 1));
			}
		}

		public java.nio.CharBuffer decode(java.nio.ByteBuffer input)
		{
			try
			{
				string s = strict().GetString(input.array(), input.position(), input.remaining());
				input.position(input.limit());
				return java.nio.CharBuffer.wrap(s.ToCharArray());
			}
			catch (global::System.Text.DecoderFallbackException e)
			{
				throw new MalformedInputException(e.Message, e);
			}
		}
	}
}
