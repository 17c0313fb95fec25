// Stand-in for the Java class library's java.nio.charset.CoderResult.
namespace java.nio.charset
{
	public class CoderResult : java.lang.Object
	{
		public static readonly CoderResult UNDERFLOW = new CoderResult(0, 0);
		public static readonly CoderResult OVERFLOW = new CoderResult(1, 0);

		private readonly int kind;
		private readonly int len;

		private CoderResult(int kind, int len)
		{
			this.kind = kind;
			this.len = len;
		}

		public static CoderResult malformedForLength(int length)
		{
			return new CoderResult(2, length);
		}

		public static CoderResult unmappableForLength(int length)
		{
			return new CoderResult(3, length);
		}

		public virtual bool isUnderflow()
		{
			return kind == 0;
		}

		public virtual bool isOverflow()
		{
			return kind == 1;
		}

		public virtual bool isError()
		{
			return kind >= 2;
		}

		public virtual bool isMalformed()
		{
			return kind == 2;
		}

		public virtual bool isUnmappable()
		{
			return kind == 3;
		}

		public virtual int length()
		{
			// Underflow and overflow give 0 here; Java throws UnsupportedOperationException.
			return len;
		}
	}
}
