// Stand-in for the base engine's PatternSponsor: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class PatternSponsor : net.sf.saxon.expr.Expression
	{
		private net.sf.saxon.pattern.Pattern pattern;

		public PatternSponsor()
		{
		}

		public PatternSponsor(net.sf.saxon.pattern.Pattern pattern0)
		{
			this.pattern = pattern0;
		}

		public virtual net.sf.saxon.pattern.Pattern getPattern()
		{
			return pattern;
		}
	}
}
