// Stand-in for the base engine's ExceptPattern: the members that the files call or override.
namespace net.sf.saxon.pattern
{
	public class ExceptPattern : net.sf.saxon.pattern.Pattern
	{
		public ExceptPattern()
		{
		}

		public ExceptPattern(net.sf.saxon.pattern.Pattern pattern0, net.sf.saxon.pattern.Pattern pattern1)
		{
			this.p1 = pattern0;
			this.p2 = pattern1;
		}

		private net.sf.saxon.pattern.Pattern p1;

		private net.sf.saxon.pattern.Pattern p2;
	}
}
