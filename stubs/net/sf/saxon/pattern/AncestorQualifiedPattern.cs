// Stand-in for the base engine's AncestorQualifiedPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class AncestorQualifiedPattern : net.sf.saxon.pattern.Pattern
	{
		public AncestorQualifiedPattern()
		{
		}

		private net.sf.saxon.pattern.Pattern basePattern;

		private net.sf.saxon.pattern.Pattern upperPattern;

		private byte upwardsAxis;

		public AncestorQualifiedPattern(object arg0, net.sf.saxon.pattern.Pattern pattern1, int arg2)
		{
			this.basePattern = arg0 as net.sf.saxon.pattern.Pattern;
			this.upperPattern = pattern1;
			this.upwardsAxis = (byte)arg2;
		}

		public virtual net.sf.saxon.pattern.Pattern getBasePattern()
		{
			return basePattern;
		}

		public virtual net.sf.saxon.pattern.Pattern getUpperPattern()
		{
			return upperPattern;
		}

		public virtual byte getUpwardsAxis()
		{
			return upwardsAxis;
		}

		public net.sf.saxon.pattern.Pattern BasePattern;

		public object UpperPattern;
	}
}
